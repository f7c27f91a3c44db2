/*
 * After a player shot that makes no match, spreads ice by freezing one bubble next to an existing
 * ice bubble. OnFinishSetup subscribes OnPlayerBubbleMatch to the post-match event. That handler
 * passes only when there was no match, at least one active ice bubble exists, and the shot bubble
 * is a regular bubble; it then starts _DoAction. The coroutine gathers visible ice bubbles as
 * sources and visits them in random order, collecting the neighbours that IsBubbleCanBeIce
 * accepts. It then freezes one candidate picked at random. Both list fields are reused across runs
 * and cleared at the start of each run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class IceBubbleManager : BaseGameService
    {

        private List<BubbleLogicEntity> _iceSources = new List<BubbleLogicEntity>(16);
        private List<BubbleLogicEntity> _iceCandidates = new List<BubbleLogicEntity>(6);

        public override void OnFinishSetup()
        {
            OnEvent<OnPlayerBubblePostMatchEvent>().Subscribe(OnPlayerBubbleMatch);
            base.OnFinishSetup();
        }

        /// <summary>
        /// Only plain and a few light special types can freeze. The bubble must also be attached
        /// and visible, not be iced already, and not be the one the player just shot.
        /// </summary>
        private bool IsBubbleCanBeIce(BubbleLogicEntity bubbleLogic)
        {
            BubbleType.Type typ = bubbleLogic.m_bubbleType;
            switch (typ)
            {
                case BubbleType.Type.RegularBubble:
                case BubbleType.Type.LightBubble:
                case BubbleType.Type.Award3Bubble:
                case BubbleType.Type.SmallBombBubble:
                case BubbleType.Type.ChameleonBubble:
                    break;
                default:
                    return false;
            }
            return bubbleLogic.IsAttachedAndVisible && !bubbleLogic.HasAttrFlag((uint)BubbleAttrType.Ice) && PlayerActor.Instance.playerBubblleID != bubbleLogic.m_playerBubbleID;
        }

        private IEnumerator _DoAction()
        {
            // Waits one frame, so the scan reads the board as it stands after the rest of this
            // frame's processing.
            yield return null;
            var scene = GamePlayScene.Instance;
            var bubbleTracker = scene.bubbleTracker;
            var list = bubbleTracker.ActiveIceBubbleList;
            if (list.Count == 0)
            {
                yield break;
            }
            this._iceSources.Clear();
            this._iceCandidates.Clear();
            var it = list.First;
            // Walks the linked list of active ice bubbles, keeping only those still attached and
            // visible as sources.
            while (it != null)
            {
                var cur = it;
                it = it.Next;

                var logicBubble = cur.Value;
                if(logicBubble.IsAttachedAndVisible)
                    this._iceSources.Add(logicBubble);
            }

            var bubbleFinder = scene.bubbleFinder;
            var tempList = ListPool<BubbleLogicEntity>.Get();
            try
            {
                var rand = Dest.Math.Rand.Instance;
                // Draws sources without replacement. A neighbour bordering two sources is added
                // twice, which doubles its weight in the final pick.
                while(this._iceSources.Count > 0)
                {
                    int randomIndex = rand.NextInt(this._iceSources.Count);
                    var bubble = this._iceSources[randomIndex];
                    this._iceSources.RemoveAt(randomIndex);
                    tempList.Clear();
                    bubbleFinder.GetNeighborItem(bubble, tempList, false, true);
                    foreach(var neighbor in tempList)
                    {
                        if (this.IsBubbleCanBeIce(neighbor))
                        {
                            this._iceCandidates.Add(neighbor);
                        }
                    }
                    // Checked only after a whole source is processed, so the count can pass 12.
                    // For example, sources adding 5 candidates each give 5, then 10, then 15, and
                    // the loop stops at 15.
                    if(this._iceCandidates.Count >= 12)
                    {
                        break;
                    }
                }

                if(this._iceCandidates.Count == 0)
                {
                    yield break;
                }
                // Picks one candidate at random; a candidate listed several times has that many
                // chances.
                var target = this._iceCandidates[rand.NextInt(this._iceCandidates.Count)];
                target.AddAttr(BubbleAttrType.Ice);
            }
            finally
            {
                // Runs on the early yield break as well, so the pooled list always goes back to
                // the pool.
                tempList.Clear();
                ListPool<BubbleLogicEntity>.Release(tempList);
            }

        }

        private void OnPlayerBubbleMatch(OnPlayerBubblePostMatchEvent e)
        {
            if (e.hasMatch)
            {
                return;
            }
            var scene = GamePlayScene.Instance;
            var bubbleTracker = scene.bubbleTracker;
            var list = bubbleTracker.ActiveIceBubbleList;
            if (list.Count == 0)
            {
                return;
            }
            var logicBubble = e.bubble;
            if(logicBubble == null)
            {
                return;
            }
            if(logicBubble.m_bubbleType != BubbleType.Type.RegularBubble)
            {
                return;
            }
            this.StopCoroutine(this._DoAction());
            this.StartCoroutine(this._DoAction());
        }
        
    }
}
