/*
 * Event class with no fields and an empty constructor, so it carries no data.
 */
namespace SolneDex.Bubble.Dialog
{
    public class OnCancelDialogUIEvent
    {
        public OnCancelDialogUIEvent()
        {
        }
    }
}
