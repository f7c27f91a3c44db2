/*
 * Event value that records which dialog type finished cancelling, held in a private field.
 */
using System;
using SolneDex.Bubble.Dialog;

/// <summary>
/// UIのキャンセルが完了したときに発火する
/// </summary>
public struct OnCanceledDialogCompletedUIEvent
{
    private DialogType.Type dialogType;

    public OnCanceledDialogCompletedUIEvent(DialogType.Type dialogType)
    {
        this.dialogType = dialogType;
    }
}
