/*
 * Handles a player's bubble after it attaches. The bubble it hit is notified first, and if the
 * shot bubble survives, each alive neighbour receives OnPlayerBubbleAttached. The action records
 * whether that neighbour's health changed and whether it died. If the shot bubble is still
 * attached and visible, those results and the hit bubble go to its TriggerPlayerBubbleEffect.
 */
namespace SolneDex.Bubble.Play
{
    class PlayerBubbleAttachedAction : LevelModifyAction
    {
        private BubbleLogicEntity hitBubble;
        private BubbleLogicEntity bubbleAmmo;

        public PlayerBubbleAttachedAction()
        {
        }

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        override public void DoAction()
        {
            // A null or no longer attached and visible hit bubble gets no notification.
            if (hitBubble != null && hitBubble.IsAttachedAndVisible)
            {
                hitBubble.OnHitByPlayerBubble(bubbleAmmo);
            }

            // If the shot bubble died from the hit, the neighbours are left untouched. This return
            // comes before any pooled list is taken.
            if (!bubbleAmmo.m_isAlive)
                return;

            bool doesBubbleAttachedGetHit = false;
            var itemGetAffected = ListPool<BubbleLogicEntity>.Get();
            bubbleGame.bubbleFinder.GetNeighborItem(bubbleAmmo, itemGetAffected, false, true);

            var bubbleHitResult = ListPool<BubbleHitResult>.Get();
            foreach (var bubbleAffectedByAmmo in itemGetAffected)
            {
                // Neighbours already dead at this point get no callback and no entry in the
                // results.
                if (bubbleAffectedByAmmo.m_isAlive) //假設邊上變成curse, 芝麻團專等特殊情況
                {
                    int hpBeforeHit = bubbleAffectedByAmmo.m_health;
                    bubbleAffectedByAmmo.OnPlayerBubbleAttached(bubbleAmmo);
                    // A health change is the only sign of damage here.
                    doesBubbleAttachedGetHit = bubbleAffectedByAmmo.m_health != hpBeforeHit;
                    // IsKilledByHit is read after the callback, so it reflects this hit.
                    bubbleHitResult.Add(new BubbleHitResult()
                    {
                        bubbleLogic = bubbleAffectedByAmmo,
                        IsDamgedByHit = doesBubbleAttachedGetHit,
                        IsKilledByHit = !bubbleAffectedByAmmo.m_isAlive
                    });
                }
            }
            if (bubbleAmmo.IsAttachedAndVisible)
                bubbleAmmo.TriggerPlayerBubbleEffect(bubbleHitResult, hitBubble);

            // The neighbour list is cleared and returned to the pool once the effect has been
            // triggered.
            itemGetAffected.Clear();
            ListPool<BubbleLogicEntity>.Release(itemGetAffected);
        }

        public static PlayerBubbleAttachedAction Create(BubbleLogicEntity bubbleAmmo, BubbleLogicEntity hitBubble)
        {
            var action = new PlayerBubbleAttachedAction();
            action.bubbleAmmo = bubbleAmmo;
            action.hitBubble = hitBubble;
            return action;
        }
    }
}
