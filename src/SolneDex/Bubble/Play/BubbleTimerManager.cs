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
            // Only the first timer starts the coroutine; it exits when the list drains, so the
            // next add restarts it.
            if(this.timerList.Count == 1)
            {
                StartCoroutine(Timer());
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
		                // The callback runs before removal, so a re-add from inside OnTimerUp is
		                // rejected as already added.
		                timerInfo.logic.OnTimerUp( timerInfo.arg );
                        this.timerList.Remove(curNode);
                    }
                }
                yield return null;
            }
        }
    }
}
