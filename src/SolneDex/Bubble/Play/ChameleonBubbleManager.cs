/*
 * Recolours chameleon bubbles after the player's bubble matches. Each post-match event that finds
 * active chameleons restarts a coroutine, which waits one frame and gives each attached and
 * visible chameleon a random colour. It then plays the chameleon sound once for the pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class ChameleonBubbleManager : BaseGameService
    {
        public override void OnFinishSetup()
        {
            OnEvent<OnPlayerBubblePostMatchEvent>().Subscribe( OnPlayerBubbleMatch );
            base.OnFinishSetup();
        }
        
        IEnumerator _DoAction()
        {   
            // The tracker list is read only after the one-frame wait, and the count is checked
            // again because bubbles may have left in the meantime.
            yield return null;
            BubbleTracker           tracker         = GamePlayScene.Instance.bubbleTracker;
            LinkedList<ChameleonBubbleLogic>   chameleonList   = tracker.ActiveChameleonBubbleList;
            
            if ( chameleonList.Count == 0 )
            {
                yield break;
            }

            LinkedListNode<ChameleonBubbleLogic>    nextNode = chameleonList.First;
            while ( nextNode != null )
            {
                var curNode = nextNode;
                // The next node is taken before the current bubble is handled, so the walk stays
                // valid even if recolouring unlinks that bubble.
                nextNode = nextNode.Next;
                ChameleonBubbleLogic bubble = curNode.Value;
                
                if ( !bubble.IsAttachedAndVisible )
                {
                    continue;
                }
                
                bubble.RandomColor();
            }
            
            // The sound plays once per pass, after the loop, even if every chameleon was skipped
            // as hidden or detached.
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Chameleon_Color, this.gameObject);
        }
        
        Coroutine _action;

        void OnPlayerBubbleMatch( OnPlayerBubblePostMatchEvent e )
        {           
            BubbleTracker           tracker         = GamePlayScene.Instance.bubbleTracker;            
            LinkedList<ChameleonBubbleLogic>   chameleonList   = tracker.ActiveChameleonBubbleList;
             
            if(chameleonList.Count == 0)
            {
                return;
            }

            // An earlier pass still waiting is stopped, so only one pass recolours.
            if ( _action != null )
            {
                StopCoroutine( _action );
            }
            _action = StartCoroutine( _DoAction() );
        }
        
    }
}
