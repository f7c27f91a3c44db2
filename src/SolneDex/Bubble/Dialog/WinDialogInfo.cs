using System;
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class WinDialogInfo : DialogInfo
    {
        public int levelName
        {
            get;
            private set;
        }

        public int starCount
        {
            get;
            private set;
        }

        public int gameScore
        {
            get;
            private set;
        }

        public bool IsSimple
        {
            get;
            private set;
        }

        public Camera UICamera
        {
            get;
            private set;
        }

        public WinDialogInfo(int level, int star, int score, Camera camera = null, bool isSimple = false)
        {
            // A simple info takes the Treasure type, and any other takes Win. For example, new
            // WinDialogInfo(12, 3, 4500) is a Win dialog for level 12 with 3 stars, a score of
            // 4500 and no camera. Simple callers must pass a camera, because WinDialog reads
            // UICamera only in simple mode.
            dialogType = isSimple ? DialogType.Type.Treasure : DialogType.Type.Win;
            levelName = level;
            starCount = star;
            gameScore = score;
            IsSimple = isSimple;
            UICamera = camera;
        }
    }
}
