/*
 * Carries the settings for a plot dialog: the index appended to the action file name, and whether
 * the plot has an intro, which keeps the bottom bar hidden when the dialog closes.
 */
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    public class PlotDialogInfo : DialogInfo
    {
        public PlotDialogInfo(int index, bool haveIntro)
        {
            dialogType = DialogType.Type.PlotDialog;
            PlotDialogIndex = index;
            this.haveIntro = haveIntro;
        }
        public int PlotDialogIndex
        {
            get;
            private set;
        }
        public bool haveIntro
        {
            get;
            private set;
        }
    }

}
