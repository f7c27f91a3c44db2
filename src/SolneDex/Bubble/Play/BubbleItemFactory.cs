namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Creates the item of a new bubble, outside the board: its logic from the pool of the type,
    /// and one body item for each further cell of the type's fixed shape.
    /// </summary>
    internal static class BubbleItemFactory
    {
        public static BubbleItem create(BubbleType.Type type)
        {
            var logic = SingletonMonoBehavior<BubbleEntityFactory>.Instance.SpawnBubbleLogic(type);
            if (logic == null)
            {
                return null;
            }
            var item = new BubbleItem(logic);
            logic.m_bubbleDef = item;

            var bodyPoints = logic.Data.getFixedBodyPoint();
            if (bodyPoints != null)
            {
                for (int i = 0; i < bodyPoints.Length; i++)
                {
                    if (bodyPoints[i] != HexPoint.Zero)
                    {
                        item.AddBody(new BubbleItem(logic), bodyPoints[i]);
                    }
                }
            }
            return item;
        }
    }
}
