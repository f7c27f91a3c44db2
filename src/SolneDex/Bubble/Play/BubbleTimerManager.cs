using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SolneDex;

namespace SolneDex.Bubble.Play
{
    /// <summary> a simple timer framework for logic entity </summary>
    class TimerInfo
    {
        public LinkedListNode<TimerInfo>    node;
        public BubbleLogicEntity            logic;
        public float                        delay;
        public int                          arg;
    }
    
    /// <summary>
    /// Runs per-entity countdowns on one coroutine that exists only while the list is non-empty.
    /// </summary>
    public class BubbleTimerManager : MonoBehaviour
    {
        LinkedList<TimerInfo>   timerList            = new LinkedList<TimerInfo>();
        Coroutine               timerRoutine;

        internal void AddTimer( TimerInfo timerInfo, float delay, int arg )
        {
            timerInfo.delay = delay;
            timerInfo.arg   = arg;
            
            // Each TimerInfo owns a single node, so a timer can be pending only once; a second add
            // still overwrites delay and arg before being rejected.
            if ( timerInfo.node.List != null )
            {
                Debug.LogError( "Timer has been added " + timerInfo.logic );
                return;
            }
            
            this.timerList.AddLast(timerInfo.node);
            // The first timer starts the coroutine; it exits when the list drains, so the next add
            // restarts it, in place of one still waiting at its yield.
            if(this.timerList.Count == 1)
            {
                if(timerRoutine != null)
                    StopCoroutine(timerRoutine);
                timerRoutine = StartCoroutine(Timer());
            }
        }
        
        IEnumerator Timer()
        {
            yield return null;
            TimerInfo timerInfo;
            while ( timerList.Count > 0 )
            {
                var nextNode = this.timerList.First;
                while(nextNode != null)
                {
                    var curNode = nextNode;
                    // Next is read before the callback so removing the current node cannot break
                    // the walk.
                    nextNode    = nextNode.Next;
                    
                    timerInfo = curNode.Value;
                    timerInfo.delay -= Time.deltaTime;
                    if(timerInfo.delay <= 0.0f)
                    {
		                // Removed before the callback, so OnTimerUp can add the timer again.
                        this.timerList.Remove(curNode);
		                timerInfo.logic.OnTimerUp( timerInfo.arg );
                    }
                }
                yield return null;
            }
        }
    }
}
