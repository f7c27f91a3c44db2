/*
 * Kills one bubble as a player hit after 0.1 s and requests hang and scroll updates one second
 * later. If the bubble is no longer attached and visible, it does nothing and requests nothing.
 */
namespace SolneDex.Bubble.Play
{
    public class LMKillAction : LevelModifyAction
    {
        private BubbleRender targetBubble;
        private bool doFindHang;

        public LMKillAction()
        {
        }

        override public string ActionName
        {
            get { return GetType().Name; }
        }

        override public void DoAction()
        {
            // Queued actions run later than they are created, so the target may already be gone by
            // now.
            if (!targetBubble.m_logicDef.IsAttachedAndVisible)
                return;

            targetBubble.m_logicDef.m_killable.kill(BubbleHitType.HitByPlayer, 0.1f);
            levelModifyManager.RequestUpdateHangBubble(1);
            levelModifyManager.RequestUpdateLevelScroll(1);
        }

        public static LMKillAction Create(BubbleRender targetBubble)
        {
            var action = new LMKillAction();
            action.targetBubble = targetBubble;
            return action;
        }


    }
}
