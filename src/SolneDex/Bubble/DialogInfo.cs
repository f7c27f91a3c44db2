/*
 * Base dialog payload holding the scene settings and the dialog type, which subclass constructors
 * fill in.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble
{
    namespace Dialog
    {
        public class DialogInfo
        {
            public SceneSettings settings;
            public DialogType.Type dialogType;

            public DialogInfo()
            {
            }
        }
    }
}
