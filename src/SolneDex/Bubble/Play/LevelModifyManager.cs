/*
 * Runs LevelModifyActions through a first-in, first-out queue and batches delayed requests to
 * recompute hanging bubbles and scroll the level. An action queued while another is running is
 * only appended, and the outer loop runs it afterwards, so actions never nest. Each of the two
 * request timers is idle while its elapsed sum equals UNUSED_TIME_SUM. The timers advance only
 * when UpdateHang and UpdateLevelScroll are called, each call consuming Time.deltaTime.
 */
using System.Collections.Generic;
using UnityEngine;


namespace SolneDex.Bubble.Play
{
    public class LevelModifyManager : MonoBehaviour
    {
        private List<LevelModifyAction> actionList;
        private GamePlayScene bubbleGame;

        /// <summary>
        /// Greater than zero while RunAction is inside an action.
        /// </summary>
        int actionNest;

        /// <summary>
        /// The elapsed sum is UNUSED_TIME_SUM when idle, otherwise seconds since arming.
        /// RequestTime counts down to the next run, and NextTime counts down to the latest
        /// requested delay.
        /// </summary>
        float updateHangRequestElapsedTimeSum, updateHangRequestTime, updateHangRequestNextTime;
        float updateLevelScrollRequestElapsedTimeSum, updateLevelScrollRequestTime, updateLevelScrollRequestNextTime;
        public LevelModifyManager()
        {
        }
        private void Awake()
        {
            actionList = new List<LevelModifyAction>(8);


        }
        void Start()
        {
            bubbleGame = GamePlayScene.Instance;
            updateLevelScrollRequestElapsedTimeSum = UNUSED_TIME_SUM;
            updateHangRequestElapsedTimeSum = UNUSED_TIME_SUM;
            actionNest = 0;
        }

        public int ActionCount
        {
            get { return actionList.Count; }
        }
        /// <summary>
        /// If action A calls PerformAction(B) from DoAction, B is only appended. A finishes its
        /// callbacks, and the same loop then runs B.
        /// </summary>
        public void PerformAction(LevelModifyAction action)
        {
            actionList.Add(action);

            if (actionNest > 0)
            {
                return;
            }
            RunAction();
        }
        private void RunAction()
        {
            while (actionList.Count > 0)
            {
                var action = actionList[0];
                // Removing the action before running it leaves actions it queues at the end of the
                // list.
                actionList.RemoveAt(0);

                actionNest++;
                action.bubbleGame = bubbleGame;
                action.levelModifyManager = this;
                // If Condition fails, no callbacks run, not even OnComplete.
                if (action.Condition())
                {
                    action.OnStart();
                    action.DoAction();
                    if (action.IsSuccess)
                        action.OnSuccess();
                    else
                        action.OnFail();
                    action.OnComplete();
                }

                actionNest--;
            }
        }

        const float UNUSED_TIME_SUM = -1;

        /// <summary>
        /// Two requests of 0.2 and 1.0 give a countdown of 0.2 and a latest time of 1.0. The first
        /// run happens at 0.2 s; the countdown then takes the remaining 0.8, and the second run at
        /// 1.0 s leaves the timer idle. Returns true while the timer stays armed.
        /// </summary>
        bool DoHangRequest()
        {
            float dt = Time.deltaTime;
            if (updateHangRequestElapsedTimeSum != UNUSED_TIME_SUM)
            {
                updateHangRequestNextTime -= dt;
                updateHangRequestTime -= dt;
                updateHangRequestElapsedTimeSum += dt;
                if (updateHangRequestTime <= 0)
                {
                    updateHangRequestTime = updateHangRequestNextTime;
                    if (updateHangRequestTime > 0)
                        updateHangRequestElapsedTimeSum = 0;
                    else
                        updateHangRequestElapsedTimeSum = UNUSED_TIME_SUM;
                    bool doScrollCheck = bubbleGame.bubbleFinder.UpdateHangBubble();
                    if (doScrollCheck)
                    {
                        // If the hang pass asks for a scroll check and no scroll is pending, one
                        // is armed for 0.1 s. A pending scroll request already covers it.
                        if (updateLevelScrollRequestElapsedTimeSum == UNUSED_TIME_SUM)
                        {
                            RequestUpdateLevelScroll(0.1f);
                        }
                    }
                    return updateHangRequestElapsedTimeSum != UNUSED_TIME_SUM;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same two-stage countdown as DoHangRequest, but starts a level scroll when it fires.
        /// </summary>
        bool DoLevelScollRequest()
        {
            float dt = Time.deltaTime;
            if (updateLevelScrollRequestElapsedTimeSum != UNUSED_TIME_SUM)
            {
                updateLevelScrollRequestTime -= dt;
                updateLevelScrollRequestNextTime -= dt;
                updateLevelScrollRequestElapsedTimeSum += dt;
                if (updateLevelScrollRequestTime <= 0)
                {
                    updateLevelScrollRequestTime = updateLevelScrollRequestNextTime;
                    if (updateLevelScrollRequestTime > 0)
                        updateLevelScrollRequestElapsedTimeSum = 0;
                    else
                        updateLevelScrollRequestElapsedTimeSum = UNUSED_TIME_SUM;
                    bubbleGame.levelScroll.StartScroll();
                    return updateLevelScrollRequestElapsedTimeSum != UNUSED_TIME_SUM;
                }
                return true;
            }
            return false;
        }
        public void UpdateHang()
        {
            DoHangRequest();
        }
        public void UpdateLevelScroll()
        {
            DoLevelScollRequest();
        }

        /// <summary>
        /// The first request arms the timer with the given delay. Later ones pull the next run
        /// earlier with Min and push the final run later with Max. For example, after a request of
        /// 1.0, a request of 0.2 gives runs at 0.2 s and at 1.0 s.
        /// </summary>
        public void RequestUpdateHangBubble(float delay)
        {
            if (updateHangRequestElapsedTimeSum == UNUSED_TIME_SUM)
            {
                updateHangRequestElapsedTimeSum = 0;
                updateHangRequestTime = delay;
                updateHangRequestNextTime = delay;
            }

            updateHangRequestTime = Mathf.Min(delay, updateHangRequestTime);
            updateHangRequestNextTime = Mathf.Max(delay, updateHangRequestNextTime);
        }
        public void RequestUpdateLevelScroll(float delay = 0f)
        {
            // Scroll requests are ignored when the scene settings forbid scrolling; hang requests
            // have no such check.
            if (!PlaySceneSettings.Instance.IsLevelCanScroll)
                return;

            if (updateLevelScrollRequestElapsedTimeSum == UNUSED_TIME_SUM)
            {
                updateLevelScrollRequestElapsedTimeSum = 0;
                updateLevelScrollRequestTime = delay;
                updateLevelScrollRequestNextTime = delay;
            }
            updateLevelScrollRequestTime = Mathf.Min(delay, updateLevelScrollRequestTime);
            updateLevelScrollRequestNextTime = Mathf.Max(delay, updateLevelScrollRequestNextTime);
        }

    }
}
