/*
 * Soak test that keeps flinging the level map scroller from a background thread, alternating
 * between positive and negative speed. Start turns on the scroller's test mode, stops the screen
 * from sleeping and starts the thread once; OnDestroy sets needStop.
 */
using SolneDex.Bubble;
using UnityEngine;
using System.Threading;

public class TestScroll : MonoBehaviour
{
    public LevelGame levelGame;
    public float testSpeed = 90f;
    public float waitTime = 5.5f;
    public bool needStop;
    public bool isDebug;
    private Thread _thread;

	
	void Start ()
	{
	    levelGame.mapScroller.testMode = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (_thread == null) {
            _thread  = new Thread (startTest);
            _thread.Start ();
        }
	}

    void OnDestroy ()
    {
        needStop = true;
    }

    void startTest ()
    {
        var scroller = levelGame.mapScroller;
        bool needMove = false;
        int count = 0;
        bool isFirstScroll = true;
        // The loop exits when needStop is set, at the latest when this object is destroyed.
        while (!needStop) {
            Vector2 velocity = scroller.swipeVelocity;
            bool isScroll = levelGame.mapScroller.isScrolling;
            bool isInited = levelGame.mapScroller.isInited;
            // Pushes only while the scroller is initialised, idle and at rest, and otherwise polls
            // every 100 ms.
            if (!isScroll && velocity == Vector2.zero) {
                if (isInited) {
                    if (isFirstScroll) {
                        Thread.Sleep (4000);
                        isFirstScroll = false;
                    }
                    levelGame.mapScroller.isScrolling = true;
                    // needMove starts false, so the first pushes use -testSpeed.
                    scroller.swipeVelocity = new Vector2 (0, (needMove ? 1 : -1) * testSpeed);
                    levelGame.mapScroller.isScrolling = false;
                    // The count check runs after each push. The first direction gets four pushes,
                    // 2 seconds apart, before a 4-second pause and a flip; later directions get
                    // three.
                    if (count > 2) {
                        Thread.Sleep (4000);
                        needMove = !needMove;
                        count = 0;
                    } else {
                        Thread.Sleep (2000);
                    }
                    count ++;
                }

            }
            Thread.Sleep (100);
        }
    }
}
