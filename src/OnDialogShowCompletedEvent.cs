/*
 * Event value naming the dialog type whose show step has completed.
 */
using SolneDex.Bubble.Dialog;

public struct OnDialogShowCompletedEvent
{
    public DialogType.Type dialogType;

    public OnDialogShowCompletedEvent(DialogType.Type dialogType)
    {
        this.dialogType = dialogType;
    }
}
