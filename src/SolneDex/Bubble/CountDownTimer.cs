/*
 * Counts down a number of minutes one second at a time, in a coroutine run on a given
 * MonoBehaviour. It reports each remaining second and calls a completion action at zero. When
 * stopped mid-count, the remaining seconds are saved to PlayerPrefs under the timer's key; the
 * next start resumes from that saved value and clears it. cleanRecordTime makes the next stop
 * write zero instead, so the following start uses the full time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.Bubble
{
    public class CountDownTimer  {

        int _delayTime;
        int currentResidueTime = 0;
        long _nowTime;
        bool isCleanData = false;
        System.Action _onCompleted;
        System.Action<int> _onChangeValue;
        string countDownKey = "countDownKey";

        public CountDownTimer() { }

        public CountDownTimer(System.Action completed, System.Action<int> cb, int delayTime, string key)
        {
            _delayTime = delayTime;
            // delayTime is in minutes and the count is in seconds, so 5 gives 300.
            currentResidueTime = delayTime * 60;
            _onChangeValue = cb;
            _onCompleted = completed;
            countDownKey = key;
        }

        private long getCurrentTime()
        {
            DateTime now = DateTime.Now;//unity使用的Mono会自动转化为当前时区，  
            return (now.Ticks - DateTime.Parse("1970-01-01").Ticks) / 10000000;
        }

        bool _startCountDown = false;

        public void startCountDown(MonoBehaviour mb)
        {
            long currentTime = getCurrentTime();
            if (_startCountDown)
            {
                return;
            }
            int recordTime = getRecordTime();
            // PlayerPrefs returns 0 for a missing key, so zero means nothing is saved and the full
            // time is used.
            if (recordTime != 0)
            {
                currentResidueTime = recordTime;
                cleanRecordTime();
                isCleanData = false;
            }
            else
            {
                currentResidueTime = _delayTime * 60;
            }

            _startCountDown = true;
            mb.StartCoroutine(Loop());

        }


        public void stopCountDown()
        {
            _startCountDown = false;
        }

        private void recordTime()
        {
            PlayerPrefs.SetInt(countDownKey, currentResidueTime);
        }

        public bool isRunCountDown()
        {
            return _startCountDown;
        }

        public bool haveRecordedTime()
        {
            return (PlayerPrefs.GetInt(countDownKey) == 0) ? false : true;
        }

        public void cleanRecordTime()
        {
            PlayerPrefs.SetInt(countDownKey, 0);
            isCleanData = true;
        }

        int getRecordTime()
        {
            return PlayerPrefs.GetInt(countDownKey);
        }
        static int refCount = 0;
        int loopCount = 0;

        public IEnumerator Loop()
        {
            // Each started loop takes a new number; the check after the wait lets only the newest
            // loop continue.
            int loop = ++loopCount;

            while (currentResidueTime > 0)
            {
                // A stop takes effect only here, at the top of the next pass, so a stopped loop
                // can still report one more value after its current wait.
                if (!isRunCountDown())
                {
                    if (isCleanData)
                    {
                        PlayerPrefs.SetInt(countDownKey, 0);
                        isCleanData = false;
                    }
                    else
                    {
                        recordTime();
                    }
                    yield break;
                }

                // The count drops before the wait. With 1 minute, the first report is 59 after one
                // second, and completion follows the report of 0, 60 seconds after the start.
                currentResidueTime -= 1;
                yield return new WaitForSeconds(1f);
                // A stop and a new start during the wait hand the count to the new loop.
                if (loop != loopCount)
                {
                    yield break;
                }
                if (_onChangeValue != null)
                {
                    _onChangeValue(currentResidueTime);
                }
            }
            _startCountDown = false;
            if (_onCompleted != null)
            {
                _onCompleted();
            }
        }
    }
}
