/*
 * Lets any event value start a message as e.obtain().sendToTarget().
 */
namespace SolneDex.Bubble.Dialog
{
    public static class DialogMessageExtension
    {
        public static Dialog.Message<T> obtain<T>(this T e)
        {
            return Dialog.Message<T>.obtain(e);
        }
    }
}
