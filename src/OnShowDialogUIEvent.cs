/*
 * Event value carrying the dialog info of the dialog to show.
 */
using SolneDex.Bubble.Dialog;

public struct OnShowDialogUIEvent
{
    public DialogInfo dialogInfo;

    public OnShowDialogUIEvent(DialogInfo info)
    {
        dialogInfo = info;
    }
}
