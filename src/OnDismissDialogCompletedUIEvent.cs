/*
 * Event value naming the dialog type whose dismissal has finished in the UI.
 */
using SolneDex.Bubble.Dialog;

public struct OnDismissDialogCompletedUIEvent
{
    public DialogType.Type dialogType;

    public OnDismissDialogCompletedUIEvent(DialogType.Type dialogType)
    {
        this.dialogType = dialogType;
    }
}
