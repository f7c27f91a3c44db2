using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Ghost of the WHEEL mode, held at the wheel's pivot. Once no bubble is left joined to it,
    /// it is freed: it leaves the board, falls, and the mode's target counts it.
    /// </summary>
    public class GhostBubbleLogic : BubbleLogicEntity
    {
        public override void OnSpawn()
        {
            base.OnSpawn();
            m_playScene.OnEvent<OnBubbleDetachEvent>().Subscribe(OnBubbleDetach);
        }

        public override void OnDespawn()
        {
            m_playScene.OnEvent<OnBubbleDetachEvent>().Unsubscribe(OnBubbleDetach);
            base.OnDespawn();
        }

        void OnBubbleDetach(OnBubbleDetachEvent e)
        {
            if (e.bubbleLogic == this || !m_isAttachedToGrid || m_playScene.gameMode.m_curGameState != GameState.Playing)
            {
                return;
            }
            List<BubbleLogicEntity> neighbors = ListPool<BubbleLogicEntity>.Get();
            m_playScene.bubbleFinder.GetNeighborItem(this, neighbors, false, false);
            bool freed = neighbors.Count == 0;
            neighbors.Clear();
            ListPool<BubbleLogicEntity>.Release(neighbors);
            if (freed)
            {
                Hang();
            }
        }

        public override void Hang()
        {
            if (!m_isAttachedToGrid)
            {
                return;
            }
            m_playScene.bubbleFinder.removeSearchPoint(m_bubbleDef);
            base.Hang();
            m_playScene.gameMode.m_gamePlayTarget.OnDropToTarget();
        }
    }
}
