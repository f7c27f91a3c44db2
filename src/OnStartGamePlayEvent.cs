/*
 * Event value for the game start notification, carrying a dialog info object.
 */
using SolneDex.Bubble.Dialog;

/// <summary>
/// 游戏开始通知.
/// </summary>   
public struct OnStartGamePlayEvent
{
    public DialogInfo dialogInfo;

    public OnStartGamePlayEvent(DialogInfo dialogInfo)
    {
        this.dialogInfo = dialogInfo;
    }
}
