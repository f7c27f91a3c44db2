/*
 * Temporary effect that, once PlayEffect is called, replaces random attached bubbles with special
 * bubbles over time. It then tells the game mode it has finished and destroys its own GameObject.
 * PlayEffect resets state through Init and starts _Timer, which polls about once a second. On each
 * poll, CanTriggerMagic lets a round run only when the level's bottom row height has grown by more
 * than 5 since the last round. PlayNextMagic destroys randomly chosen targets and spawns a random
 * entry of _possibleType at each target's grid position. Every replacement counts toward
 * _maxCount.
 */
using SolneDex.Bubble.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class MagicBottleDaemon : MonoBehaviour
    {
        [SerializeField]
        private readonly int _maxCount = 3;

        private int _usedCount;

        public int m_usedCount
        {
            get
            {
                return _usedCount;
            }
        }

        private int _lastRowHeight;

        private bool _isPlaying;

        List<BubbleType.Type> _possibleType = new List<BubbleType.Type>();

        void Init()
        {
            this._usedCount = 0;
            this._isPlaying = false;
            // Starts at the lowest int, so the first height check always passes and the first
            // round runs on the first poll.
            this._lastRowHeight = int.MinValue;
            this._possibleType.Clear();
            // The order matters: PlayNextMagic trims the last entry from the random range in wheel
            // mode.
            this._possibleType.Add(BubbleType.Type.SmallBombBubble);
            this._possibleType.Add(BubbleType.Type.Award3Bubble);
            this._possibleType.Add(BubbleType.Type.LightBubble);
        }

        void OnMagicUsageEmpty()
        {
            GamePlayScene.Instance.gameMode.OnMagicBottleFinish();
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// Returns a pooled list of living attached bubbles, skipping types that are already
        /// special. The caller must clear and release it.
        /// </summary>
        List<BubbleLogicEntity> GetAllPossibleTarget()
        {
            var scene = GamePlayScene.Instance;
            var renderList = scene.bubbleMananger.m_attachedBubbleRenderList;
            var possibleList = ListPool<BubbleLogicEntity>.Get();
            var it = renderList.First;
            while (it != null)
            {
                var node = it;
                it = it.Next;
                var bubble = node.Value;
                var bubbleType = bubble.m_bubbleType;
                switch (bubbleType)
                {
                    case BubbleType.Type.SmallBombBubble:
                    case BubbleType.Type.Award3Bubble:
                    case BubbleType.Type.WindMillBubble:
                    case BubbleType.Type.Grid1AnimBubble:
                    case BubbleType.Type.Grid3AnimBubble:
                    case BubbleType.Type.DragonShieldBubble:
                    case BubbleType.Type.Grid6AnimBubble:
                    case BubbleType.Type.GhostBubble:
                    case BubbleType.Type.LightBubble:
                        continue;
                }

                if (!bubble.m_isAlive)
                    continue;
                possibleList.Add(bubble);
            }
            return possibleList;
        }


        void PlayNextMagic()
        {
            var scene = GamePlayScene.Instance;

            var isWheel = scene.gameMode.mode == LevelDefinition.GameMode.WHEEL;
            // Wheel mode replaces up to three bubbles per round; other modes replace one.
            var replaceCount = isWheel ? 3 : 1;
            var rand = Dest.Math.Rand.Instance;

            var possible = GetAllPossibleTarget();
            try
            {
                while (possible.Count > 0 && replaceCount > 0)
                {
                    replaceCount--;
                    var index = rand.NextInt(0, possible.Count);
                    var bubbleLogic = possible[index];
                    possible.RemoveAt(index);
                    var pos = bubbleLogic.m_bubbleDef.hexPoint;
                    bubbleLogic.DestroyBubble(0,0.1f);

                    // Uses the same bound form as the index draw above. In wheel mode the range is
                    // one shorter, so the last entry, LightBubble, is left out.
                    var visibleBubble = scene.gameLevel.SpawnVisibleBubbleAtGrid(pos, _possibleType[rand.NextInt(0, isWheel ? this._possibleType.Count - 1 : this._possibleType.Count)],
                        BubbleColor.Color.None);
                    visibleBubble.OnSpawnReason(BubbleSpawnReason.MagicBottle);
                    // Counts each replacement. With a limit of 3, wheel mode can use up the effect
                    // in a single round, while other modes need three rounds.
                    this._usedCount++;
                    Debug.LogFormat("Replace bubble {0} with {1}", bubbleLogic.m_bubbleType, visibleBubble.m_bubbleType);
                }
                
                // Plays even when no target was found and nothing was replaced.
                SingletonMonoBehavior<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Magic_Bottle, null);
            }
            finally
            {
                possible.Clear();
                ListPool<BubbleLogicEntity>.Release(possible);
            }

            if (this._usedCount >= this._maxCount)
            {

                // Destroying the GameObject also ends the _Timer coroutine running on it.
                this.OnMagicUsageEmpty();
            }
            this._isPlaying = false;
        }

        bool CanTriggerMagic()
        {
            var scene = GamePlayScene.Instance;
            var row = scene.gameLevel.levelData.bottomRowHeight;
            // Widens to long because subtracting int.MinValue would overflow an int. For example,
            // row 0 gives 0 − (−2147483648) = 2147483648, which is greater than 5.
            if((long)row - _lastRowHeight > 5)
            {
                this._lastRowHeight = row;
                return true;
            }
            return false;
        }

        IEnumerator _Timer()
        {
            // Skips the first frame before the first check.
            yield return null;
            while (this._usedCount < this._maxCount)
            {
                if (this.CanTriggerMagic())
                {
                    this.PlayNextMagic();
                }
                yield return new WaitForSeconds(1f);
            }
        }


        public void PlayEffect()
        {
            this.Init();
            StartCoroutine(this._Timer());
        }
    }
}
