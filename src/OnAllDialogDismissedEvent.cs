/// <summary>
/// Published when the last open dialog is closed.
/// </summary>
public struct OnAllDialogDismissedEvent
{
}
