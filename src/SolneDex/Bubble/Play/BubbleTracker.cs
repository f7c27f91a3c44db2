/*
 * Counts the bubbles on the board by type, or by colour for regular bubbles, and keeps separate
 * lists of active ice, chameleon, windmill and frog bubbles. Each bubble logic carries its own
 * LinkedListNode, so adding or removing it costs no search, and the node's List property shows
 * whether it is tracked. OnAddBubbleItem and OnRemoveBubbleItem feed the stock map, and
 * RemoveBubbleFromStockmap publishes OnBubbleTypeRunOutEvent when a type or colour empties during
 * play. The other services read the active lists directly to act on those special bubbles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BubbleTracker : BaseGameService
    {
        /// <summary>
        /// One slot per non-regular type, followed by one slot per regular colour, as laid out by
        /// GetIndex; each list is created the first time a bubble of that kind is added, so a slot
        /// stays null until then.
        /// </summary>
        LinkedList<BubbleLogicEntity>[] bubbleStockMap = new LinkedList<BubbleLogicEntity>[BubbleType.MAX_BUBBLE_TYPE + BubbleColor.MAX_BUBBLE_COLOR];
        /// <summary>
        /// Running total across all slots: raised on each add and lowered on each checked removal.
        /// </summary>
        int _stockBubbleCount = 0;
 
        LinkedList<TroubledBaseBubbleLogic> _activeIceBubbleList          = new LinkedList<TroubledBaseBubbleLogic>();
        LinkedList<ChameleonBubbleLogic>    _activeChameleonBubbleList    = new LinkedList<ChameleonBubbleLogic>();
        LinkedList<WindMillBubbleLogic>     _activeWindmillBubbleList     = new LinkedList<WindMillBubbleLogic>();
        LinkedList<FrogBubbleLogic>         _activeFrogBubbleList         = new LinkedList<FrogBubbleLogic>();
        
        GamePlayScene _playScene;

        public LinkedList<TroubledBaseBubbleLogic>       ActiveIceBubbleList        {get{ return _activeIceBubbleList;}}
        public LinkedList<ChameleonBubbleLogic>          ActiveChameleonBubbleList  {get{return _activeChameleonBubbleList;}}
        public LinkedList<WindMillBubbleLogic>           ActiveWindmillBubbleList   {get{ return _activeWindmillBubbleList;}}
        public LinkedList<FrogBubbleLogic>               activeFrogBubbleList       {get{ return _activeFrogBubbleList;}}

        public int stockBubbleCount { get { return _stockBubbleCount; } }
        
        public override void OnFinishSetup()
        {
            _playScene      =   GamePlayScene.Instance;
            base.OnFinishSetup();
        }

        internal void OnAddBubbleItem(BubbleItem itemInfo)
        {
            AddBubbleToStockmap( itemInfo );
        }
        
        internal void OnRemoveBubbleItem(BubbleItem itemInfo)
        {
            RemoveBubbleFromStockmap( itemInfo );
        }

        public int AddBubbleToStockmap( BubbleItem itemInfo )
        {
            // The bubble's own tracker node is linked in, so a node that already belongs to a list
            // makes LinkedList.AddLast throw; each bubble must be removed before it can be added
            // again.
            int idx = GetIndex( itemInfo.m_bubbleLogic.m_typeColor );
            LinkedList<BubbleLogicEntity> list = bubbleStockMap[idx];
            if ( list == null )
            {
                list                = new LinkedList<BubbleLogicEntity>();
                bubbleStockMap[idx] = list;
            }
            
            list.AddLast( itemInfo.m_bubbleLogic.m_trackerNode );
            ++ _stockBubbleCount;
            
            // The return value is the size of this type's list after the add; for example, the
            // third red bubble added returns 3.
            return list.Count;
        }

        /// <summary>
        /// Regular bubbles are bucketed by colour after the type range, and other types by their
        /// type value. For example, a regular bubble of colour value 2 maps to MAX_BUBBLE_TYPE + 2,
        /// and a non-regular type of value 5 maps to slot 5.
        /// </summary>
        int GetIndex( BubbleTypeColor typeColor )
        {
            if ( typeColor.type == BubbleType.Type.RegularBubble )
            {
                return BubbleType.MAX_BUBBLE_TYPE + (int)typeColor.color;
            }
            else
            {
                return (int)typeColor.type;
            }
        }

        public void RemoveBubbleFromStockmap( BubbleItem itemInfo, bool fireRunOutEvent = true )
        {
            // A bubble whose node is not in any list was never added or has already been removed,
            // so it returns before it can touch the counts.
            if ( itemInfo.m_bubbleLogic.m_trackerNode.List == null )
            {
                Debug.LogError( "no tracknode in bubble" );
                return;
            }
            
            int idx = GetIndex( itemInfo.m_bubbleLogic.m_typeColor );
            LinkedList<BubbleLogicEntity> list = bubbleStockMap[idx];
            
            if ( list == null || list.Count == 0 )
            {
                Debug.LogError( "error??" );
                return;
            }
            if ( _stockBubbleCount <= 0 )
            {
                Debug.LogError( "error sum count??" );
                return;
            }
            
            // The total is lowered before the node is unlinked; both guards above must pass first,
            // so a rejected removal leaves the counts unchanged.
            -- _stockBubbleCount;
            list.Remove( itemInfo.m_bubbleLogic.m_trackerNode );

            // The run-out event fires only when the last bubble of this type or colour leaves
            // during Playing and the caller asks for it; other removals stay silent.
            if ( fireRunOutEvent && _playScene.gameMode.m_curGameState == GameState.Playing && list.Count == 0 )
            {
                Publish( new OnBubbleTypeRunOutEvent() { typeColor = itemInfo.m_bubbleLogic.m_typeColor } );
            }
        }
        
        /// <summary>
        /// Returns 0 when no bubble of this kind has been added yet, because the slot's list is
        /// still null.
        /// </summary>
        public int GetCount( BubbleTypeColor typeColor )
        {
            int count = 0;

            int idx = GetIndex( typeColor );
            LinkedList<BubbleLogicEntity> list = bubbleStockMap[idx];
            if ( list != null )
            {
                count = list.Count;
            }
            return count;
        }
        
        /// <summary>
        /// Non-regular types are looked up with colour None; GetIndex ignores the colour for these
        /// types.
        /// </summary>
        public int GetCount( BubbleType.Type type )
        {
            return GetCount( new BubbleTypeColor(){ type = type, color = BubbleColor.Color.None } );
        }

        /// <summary>
        /// The result may be null for a type or colour that has never been added, and it is the
        /// live list itself, not a copy.
        /// </summary>
        public LinkedList<BubbleLogicEntity> GetBubbleListByType( BubbleTypeColor typeColor )
        {
            int idx = GetIndex( typeColor );
            return bubbleStockMap[idx];
        }


        /// <summary>
        /// Ice bubbles store the node returned by AddLast in a field, so a non-null IceListNode
        /// means the bubble is already listed and a second add does nothing.
        /// </summary>
        public void AddIceBubble(TroubledBaseBubbleLogic bubble)
        {
            if(bubble.IceListNode != null){
                return;
            }
            bubble.IceListNode = _activeIceBubbleList.AddLast(bubble);
        }
        public void RemoveIceBubble(TroubledBaseBubbleLogic bubble)
        {
            if (bubble.IceListNode == null)
            {
                return;
            }
            _activeIceBubbleList.Remove(bubble.IceListNode);
            // The field is cleared by hand so that the null check in AddIceBubble allows the
            // bubble to be added again later.
            bubble.IceListNode = null;
        }

        /// <summary>
        /// Chameleon, windmill and frog bubbles own a preallocated node instead; its List property
        /// is the membership test, and LinkedList.Remove resets it to null, so nothing needs
        /// clearing by hand.
        /// </summary>
        public void AddChemeleonBubble(ChameleonBubbleLogic bubble)
        {
            if(bubble.m_chameleonListNode.List != null){
                return;
            }
            _activeChameleonBubbleList.AddLast(bubble.m_chameleonListNode);
        }
        public void RemoveChemeleonBubble(ChameleonBubbleLogic bubble)
        {
            if (bubble.m_chameleonListNode.List == null)
            {
                return;
            }
            // Removing a bubble that is not listed returns early, so calling this twice is
            // harmless.
            _activeChameleonBubbleList.Remove(bubble.m_chameleonListNode);
        }

        public void AddWinmillBubble(WindMillBubbleLogic bubble)
        {
            if(bubble.m_windmillListNode.List != null){
                return;
            }
            _activeWindmillBubbleList.AddLast(bubble.m_windmillListNode);
        }
        public void RemoveWindmillBubble(WindMillBubbleLogic bubble)
        {
            if (bubble.m_windmillListNode.List == null)
            {
                return;
            }
            _activeWindmillBubbleList.Remove(bubble.m_windmillListNode);
        }

        public void AddFrogBubble(FrogBubbleLogic bubble)
        {
            if (bubble.m_frogListNode.List != null)
            {
                return;
            }
            _activeFrogBubbleList.AddLast(bubble.m_frogListNode);
        }

        public void RemoveFrogBubble(FrogBubbleLogic bubble)
        {
            if (bubble.m_frogListNode.List == null)
            {
                return;
            }
            _activeFrogBubbleList.Remove(bubble.m_frogListNode);
        }
        
    }
}
