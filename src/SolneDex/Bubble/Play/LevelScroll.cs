/*
 * Moves the level's translate object vertically so the bubble grid fits between a bottom limit and
 * a roof limit derived from the play area. Play area changes recompute the limits, and each game
 * start resets the state and caches the transform that later moves use. ScrollLevelOnGameStart
 * runs a single speed-based tween for each game, and StartScroll runs a per-frame coroutine toward
 * the same target. Both share the _isScrolling flag.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;

namespace SolneDex.Bubble.Play
{


    public class LevelScroll: MonoBehaviour
    {
        public enum State
        {
            None,
            Welcome,
            Normal
        };

        /// <summary>
        /// None until the start scroll runs, Welcome while it tweens, and Normal afterwards;
        /// OnGameStart puts it back to None.
        /// </summary>
        State state;

        GamePlayScene bubbleGame;
        bool _isScrolling;

        public bool isScrolling
        {
            get
            {
                return _isScrolling;
            }
        }

        private bool _delayMoveIsRunning;

        [SerializeField]
        private float roofGap;

        [SerializeField]
        private float moveSpeed = 1f;

        [SerializeField]
        private float GameInMoveSpeed = 1f;


        private float delayToMove;

        private Transform translateTransform;

        public event Action onEventScrollComplete;

        public float bottomLimitedHeight{ get ; private set; }
        public float roofLimitedHeight  { get; private set; }

        void Start()
        {
            _isScrolling = false;
            bubbleGame = GamePlayScene.Instance;

            bubbleGame.OnEvent<OnPlayAreaChangedEvent>().Subscribe(
                e =>
            {
                UpdatePlayArea();
            }
            );
            bubbleGame.OnEvent<OnGameStartEvent>().Subscribe(OnGameStart);
        }

        void OnGameStart(OnGameStartEvent e)
        {

            state = State.None;
            // Assigning null drops every handler left from the previous game.
            onEventScrollComplete = null;
            translateTransform = bubbleGame.levelTransform.translateObject.transform;
        }

        protected void UpdatePlayArea()
        {
            float cellH = bubbleGame.gameLevel.cellHeight;
            // With yMin 0, yMax 20, cellH 1 and roofGap 2, the limits come out as 3.5 for the
            // bottom and 17.5 for the roof.
            bottomLimitedHeight = bubbleGame.gameLevel.m_playArea.yMin + cellH * 3 + cellH / 2;
            roofLimitedHeight = bubbleGame.gameLevel.m_playArea.yMax - cellH / 2 - roofGap * cellH;
        }
        #region GetValue

        float GetBottomTargetHeight()
        {
            GameLevel level = bubbleGame.gameLevel; 
            // -1 marks an empty grid, which GetCurBottomDelta turns into no movement.
            if(level.levelData.gridList.RowCount <=0)
            { return -1; }

            float height = level.GetLevelHeight();
            float playH = (roofLimitedHeight - bottomLimitedHeight);
            // A level at least as tall as the space rests its bottom on the bottom limit, and a
            // shorter one hangs from the roof limit. With limits 3.5 and 17.5, height 20 gives 3.5
            // and height 10 gives 7.5.
            if(playH <= height)
            {
                return bottomLimitedHeight;
            }
            return (roofLimitedHeight - height);
        }

        /// <summary>
        /// Delta
        /// </summary>
        /// <returns></returns>
        public float GetCurBottomDelta()
        {
            GameLevel level = bubbleGame.gameLevel; 
            float targetHeightY = GetBottomTargetHeight();

            if(targetHeightY == -1)
            { return 0; }

            float curheightY = level.BottomBubbleHeightWorld;
            // Positive means the level must move up; a target of 7.5 with the bottom row at 9
            // gives -1.5.
            float deltaY = targetHeightY - curheightY;//target - cur
            return deltaY;
        }

        #endregion
        void OnScrollComplete()
        {
            _isScrolling = false;
            if (onEventScrollComplete != null)
            {
                onEventScrollComplete();
            }
        }
        void OnScrollOnGameStartComplete()
        {
            state = State.Normal;
            // In Normal the visible rect switches from the game frame used during the welcome
            // scroll to the play area.
            bubbleGame.bubbleMananger.m_visibleRect = bubbleGame.gameLevel.m_playArea;
            OnScrollComplete();
        }

        public void ScrollLevelOnGameStart(float delay)
        {
            // Only the first call after a game start proceeds; later calls log and return.
            if (state != State.None)
            {
                Debug.LogError("ScrollLevelOnGameStart invalid state");
                return;
            }
            state = State.Welcome;

            bubbleGame.bubbleMananger.m_visibleRect = bubbleGame.playSceneUI.gameFrame;
            // The roof is snapped to its limit first, so the tween starts with the level's top
            // aligned and then carries the bottom to its target.
            setLevelRoofHeightToRoof();
            float deltaY = GetCurBottomDelta();
            // With no delta there is nothing to tween, so the start scroll completes at once.
            if(deltaY == 0)
            {
                OnScrollOnGameStartComplete();
                return;
            }
            _isScrolling = true;
            Vector3 targetTanslate = new Vector3(0,
              deltaY, 0);
            Vector3 targetPosition = translateTransform.localPosition + targetTanslate;
            // SetSpeedBased makes GameInMoveSpeed units per second rather than a duration, so
            // longer distances take longer.
            translateTransform.DOLocalMove(targetPosition, GameInMoveSpeed)
                .SetSpeedBased()
                .SetEase(DG.Tweening.Ease.Linear)
                .OnComplete(() =>
                {
                
                    OnScrollOnGameStartComplete(); 
                })
                .SetDelay(delay);
        }
        public void setLevelRoofHeightToRoof()
        {
            setLevelRoofHeight(roofLimitedHeight);
        }
        public void setLevelRoofHeight(float h)
        {

            float curHeightY = bubbleGame.gameLevel.RoofBubbleHeightWorld;
            // Shifts by the difference so the roof row lands at h; a roof at 19 and h of 17.5
            // translates by -1.5.
            float deltaY = h - curHeightY;
            TranslateY(deltaY);
        }

        public float distanceToBottom
        {
            get
            {
                float bottomHeight = bubbleGame.gameLevel.BottomBubbleHeightWorld;
                return bottomHeight - bottomLimitedHeight;
            }
        }
        public float distanceToRoof
        {
            get
            {
                float roofHeight = bubbleGame.gameLevel.TopHeightWorld;
                return roofHeight - roofLimitedHeight;
            }
        }

        public float getLevelPositionY()
        {
            return translateTransform.localPosition.y;
        }

        public void setLevelPositionY(float h)
        {
            Vector3 cur = bubbleGame.levelTransform.translateObject.transform.localPosition;
            translateTransform.localPosition = new Vector3(cur.x, h, cur.z); ;
        }

        public void TranslateY(float h)
        {
            translateTransform.Translate( 0, h, 0);
        }


        public void StartScroll()
        {

            if (!_isScrolling)
            {
                StartCoroutine(ScrollLevelGuard());
            }
        }


        IEnumerator updateLevelMoveDelay()
        {
            _delayMoveIsRunning = true;
            // Counts delayToMove down by frame time, then starts the guard coroutine unless a
            // scroll began in the meantime.
            while (delayToMove > 0)
            {
                yield return null;
                delayToMove -= Time.deltaTime;
            }
            _delayMoveIsRunning = false;

            if (!_isScrolling)
            {
                StartCoroutine(ScrollLevelGuard());
            }
        }

        IEnumerator ScrollLevelGuard()
        {
            // The flag is set before the first yield, so a second StartScroll in the same frame
            // finds it and starts nothing.
            _isScrolling = true;
            yield return null;

            while (true)
            {
                float curDeltaY = GetCurBottomDelta();
                float absDetalY = Mathf.Abs(curDeltaY);

                // Stops within 0.001 of the target instead of chasing tiny remainders.
                if (absDetalY < 0.001f)
                {
                    break;
                }

                float maxSpeed = moveSpeed;
                float rate = absDetalY;
                // Step speed is moveSpeed scaled by an eased factor of the remaining distance.
                rate = Interpolate.Ease(Interpolate.EaseType.EaseInSine).Invoke(1,10, rate,4);
 
                maxSpeed = maxSpeed * rate;

                float maxDelta = Time.deltaTime * maxSpeed;
                float delta ;

                // Each frame moves at most maxDelta. With curDeltaY 2 and maxDelta 0.05 it moves
                // 0.05 and waits a frame; with curDeltaY 0.02 it moves all of it and the loop
                // ends.
                if (curDeltaY < maxDelta && curDeltaY > -maxDelta)
                {
                    delta = curDeltaY;
                }
                else
                {
                    delta = curDeltaY > 0 ? maxDelta : -maxDelta;
                }
                curDeltaY -= delta;
                TranslateY(delta);
                if (curDeltaY != 0)
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            _isScrolling = false;
        }
    }
}
