/*
 * After each player match, advances every live frog bubble. For each frog that triggers, it spawns
 * up to three regular bubbles of random colour on randomly chosen empty grids. The event handler
 * starts the coroutine only when the tracker's active frog list is non-empty. The coroutine waits
 * one frame and walks that list, then fills the grids in one batch and plays a single generate
 * sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble.Play
{
    public class FrogBubbleManager : BaseGameService
    {
        public override void OnFinishSetup()
        {
            this.OnEvent<OnPlayerBubblePostMatchEvent>().Subscribe(OnPlayerBubbleMatch);
            base.OnFinishSetup();
        }

        IEnumerator _DoAction()
        {
            // The frog list is read one frame after the match event, not at the moment the event
            // fires.
            yield return null;

            var playScene = GamePlayScene.Instance;
            BubbleTracker tracker = playScene.bubbleTracker;
            LinkedList<FrogBubbleLogic> frogBubbleList = tracker.activeFrogBubbleList;

            if (frogBubbleList.Count == 0)
            {
                yield break;
            }

            int generatedCount = 0;

            var node = frogBubbleList.First;
            while (node != null)
            {
                LinkedListNode<FrogBubbleLogic> curNode = node;
                // Next is taken before the current node is handled, so the walk still continues if
                // that node leaves the list during TriggerNextState.
                node = node.Next;

                FrogBubbleLogic bubble = curNode.Value;
                if (bubble.m_bubbleActor == null || bubble.m_isAlive == false)
                {
                    continue;
                }

                bool triggered = bubble.TriggerNextState();

                if (triggered)
                {
                    generatedCount++;
                }
            }

            if (generatedCount == 0)
            {
                yield break;
            }


            var emptyGrids = ListPool<HexPoint>.Get();
            try
            {
                // Example: two triggered frogs allow at most 6 bubbles and a request for 24 empty
                // grids. If 10 grids are found, the first 6 of the shuffled list are used; if only
                // 4 are found, all 4 are used.
                int maxBubbleCount = generatedCount * 3;

                //为了避免随机到同样的格子, 我们取最大生成数量的4倍格子数
                int findGridCount = maxBubbleCount * 4;

                playScene.bubbleFinder.FindEmptyGrid(findGridCount, true, emptyGrids);

                if (emptyGrids.Count == 0)
                {
                    yield break;
                }

                Dest.Math.Util.Shuffle(emptyGrids);

                findGridCount = UnityEngine.Mathf.Clamp(maxBubbleCount, 0, emptyGrids.Count);

                for (int i = 0; i < findGridCount; i++)
                {
                    HexPoint grid = emptyGrids[i];

                    BubbleLogicEntity bubbleObject = playScene.gameLevel.SpawnVisibleBubbleAtGrid(grid, BubbleType.Type.RegularBubble, playScene.randomBubbleManager.getRandomColor());

                    bubbleObject.OnSpawnReason(BubbleSpawnReason.BubbleGenerator);
                }

                Audio.AudioManager.Instance.PlaySound(Audio.SfxSoundType.Sfx_Generate_Bubble, this.gameObject);
            }
            finally
            {
                emptyGrids.Clear();
                ListPool<HexPoint>.Release(emptyGrids);
            }
        }

        void OnPlayerBubbleMatch(OnPlayerBubblePostMatchEvent e)
        {
            var playScene = GamePlayScene.Instance;
            BubbleTracker tracker = playScene.bubbleTracker;
            LinkedList<FrogBubbleLogic> frogBubbleList = tracker.activeFrogBubbleList;
            if(frogBubbleList.Count == 0)
            {
                return;
            }

            this.StopCoroutine(_DoAction());
            StartCoroutine(_DoAction());
        }
    }
}
