/*
 * Counts the shown score toward a target over time instead of jumping to it. SetScore stores the
 * target and either writes it at once or prepares the ShowScoreAnim routine. Start runs for the
 * whole life of the component and steps that stored routine by hand, waiting one extra frame after
 * each step. ShowScoreAnim first waits 0.7 seconds and then moves the display by speed times frame
 * time on each unpaused frame. UpdateSpeed sets that speed from the remaining gap.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Dialog
{
    /// <summary>
    /// 计分效果。缓慢增加分数.
    /// </summary>
    public class UIDialogScore : MonoBehaviour
    {
        private int _score; // 分数
        [SerializeField]
        private TextMeshProUGUI scoreText; // 显示分数

        private int _curDisplayScore; // 当前显示分数
        private int _curSpeed; // 当前计分速度.

        public int Score {
            get { return _score; }
        }

        private IEnumerator _routine;
        private bool isPlaying;

        /// <summary>
        /// Sets the text.
        /// </summary>
        /// <param name="score">Score.</param>
        public void SetScore(int score, bool anim = true)
        {
            _score = score;
            if (anim)
            {
                PlayScoreAnim();
            }
            else
            {
                _curDisplayScore = _score;
                scoreText.text = _curDisplayScore.ToString();
            }
        }

        private void PlayScoreAnim()
        {
            // The speed is updated before the running check, so a new target that arrives
            // mid-count can still speed up the count already in progress.
            UpdateSpeed();
            if (isPlaying)
            {
                // The running routine compares against _score on every frame, so it picks up the
                // new target without being restarted.
                return;
            }
            _routine = ShowScoreAnim();
        }

        private void UpdateSpeed()
        {
            int diff = _score - _curDisplayScore;
            int startSpeed = Mathf.Abs(diff);
            // The speed in points per second is the gap, but never below 100. A gap of 1000 gives
            // 1000 per second, about one second of counting. A gap of 50 gives 100 per second,
            // about half a second.
            startSpeed = Mathf.Max(startSpeed, 100);
            if (isPlaying)
            {
                // While a count runs, the speed only rises, so a smaller new gap never slows the
                // count down.
                if (startSpeed > _curSpeed)
                {
                    _curSpeed = startSpeed;
                }
            }
            else
            {
                _curSpeed = startSpeed;
            }
        }

        private IEnumerator Start()
        {
            while (true)
            {
                if (_routine != null)
                {
                    // MoveNext runs the routine up to its next yield. Passing Current on lets
                    // Unity honour a WaitForSeconds it returned, and the null that follows adds
                    // one frame per step.
                    if (_routine.MoveNext())
                    {
                        yield return _routine.Current;
                        yield return null;
                    }
                    else
                    {
                        // Clearing the routine lets the next SetScore install a fresh one.
                        _routine = null;
                    }
                }
                else
                {
                    yield return null;
                }
            }
        }

        private IEnumerator ShowScoreAnim()
        {
            isPlaying = true;
            yield return new WaitForSeconds(0.7f);
            while (_curDisplayScore != _score)
            {
                // When time is paused, deltaTime makes the step 0, and the zero-step rule below
                // would then jump straight to the target. Waiting here keeps the count frozen
                // instead.
                if (Time.timeScale == 0)
                {
                    yield return null;
                    continue;
                }
                int gap = _score - _curDisplayScore;
                // At 1000 per second and a frame of 0.016 seconds, the step is 16. The sign of the
                // gap makes the step negative when the target is below the display, and the int
                // cast truncates toward zero.
                int scoreStep = (int)(_curSpeed * Time.deltaTime * Mathf.Sign(gap));
                // The final step lands exactly on the target. This happens when the remaining gap
                // is no bigger than one step, or when truncation gives 0, as with 100 per second
                // times 0.005 seconds. Without it the loop could overshoot or never end.
                if (Mathf.Abs(gap) <= Mathf.Abs(scoreStep) || scoreStep == 0)
                {
                    scoreStep = gap;
                }
                _curDisplayScore += scoreStep;
                scoreText.text = _curDisplayScore.ToString();
                yield return null;
            }
            isPlaying = false;
        }
    }
}
