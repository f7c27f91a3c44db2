namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// The answer of a dialog: -1 for its positive action, 0 for close or cancel.
    /// </summary>
    public struct OnDialogResultEvent
    {
        public DialogType.Type type;
        public int resultCode;
        public object data;
    }
}
