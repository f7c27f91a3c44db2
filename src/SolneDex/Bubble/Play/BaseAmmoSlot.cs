/*
 * Base for a slot that holds one bubble and hands it on to m_targetBubbleSlot. Three references
 * track its state: m_bubble is the bubble held here, m_incomingBubble is a bubble announced by
 * another slot, and m_dropingBubble is a bubble being sent out; IsBusy is true while either
 * transfer is pending. FillSlot places a bubble directly and raises the fill events.
 * FillTargetSlot removes the held bubble and announces it to the target via OnStartDropBubble.
 * OnDropComplete then makes the target adopt it through OnFinishDropBubble. The base class
 * finishes the drop right away only when speed is 0; otherwise some other code must call
 * OnDropComplete.
 */
using UnityEngine;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using DG.Tweening;


namespace SolneDex.Bubble.Play
{
	public abstract class BaseAmmoSlot : MonoBehaviour {

        /// <summary>
        /// param1 - is this slot
        /// </summary>
        public event System.Action<BaseAmmoSlot> m_eventOnFillComplete;

        /// <summary>
        /// Raised after the target slot has adopted the bubble and this slot's outgoing reference
        /// has been cleared.
        /// </summary>
        public event System.Action<BaseAmmoSlot> m_eventOnDropComplete;

        /// <summary>
        /// Raised whenever this slot ends up holding a bubble, both through a direct fill and
        /// through a drop from another slot.
        /// </summary>
        public event System.Action<BaseAmmoSlot> m_eventOnHasBubble;

        public GameObject m_positionMark;

        public abstract BubbleSlotName order { get; }

        public float m_moveDuration { get; set; }

        public virtual BubbleLogicEntity m_bubble { get; protected set; }
        public BubbleLogicEntity m_incomingBubble { get; protected set; }


        public BubbleLogicEntity m_dropingBubble { get; protected set; }


        public bool m_requestFillBubble;
        /// <summary>
        /// Must be set before FillTargetSlot or OnDropComplete run, because both call into it
        /// without a null check.
        /// </summary>
        public BaseAmmoSlot m_targetBubbleSlot;


        public virtual void Awake()
        {
            DebugUtils.assert(m_positionMark != null, string.Empty);
            // This is the default; the base class never reads it.
            m_moveDuration = 0.5f;
        }

        public Vector3 m_localScale
        {
            get
            {
                return m_positionMark.transform.localScale;
            }
        }

        public Vector3 m_position
        {
            get
            {
                return m_positionMark.transform.position;
            }
        }

        public virtual void FillSlot(BubbleLogicEntity bubble, float speed = -1)
        {
            // Refuses to overwrite a held bubble or to fill while a transfer is pending.
            if(m_bubble != null || IsBusy)
            {
                Debug.LogError("error");
                return;
            }
            m_bubble = bubble;
            // Snaps the bubble to the position mark's world position before OnFillComplete
            // reparents it.
            bubble.transform.position = this.m_position;
            OnFillComplete();
        }

        public virtual void FillTargetSlot( BubbleLogicEntity bubble = null, float speed = -1)
        {
            // A drop needs a held bubble and no transfer in progress.
            if(IsBusy || m_bubble == null)
            {
                Debug.LogError("error");
                return;
            }

            m_dropingBubble = ConsumeAmmo();
            m_targetBubbleSlot.OnStartDropBubble(m_dropingBubble);

            // With the default speed of -1, m_dropingBubble stays set and the slot stays busy
            // until OnDropComplete is called elsewhere.
            if ( speed == 0)
                OnDropComplete();
        } 

        protected virtual void OnFinishDropBubble(BubbleLogicEntity bubble)
        {
            // Accepts only the bubble that was announced through OnStartDropBubble, so an
            // unexpected bubble is not adopted.
            if (bubble != m_incomingBubble || m_incomingBubble == null)
            {
                //something error
                Debug.LogError("error");
                return;
            }

            m_incomingBubble = null;

            m_bubble = bubble;
            m_bubble.transform.position = m_position;
            // Reparenting keeps the snapped world position. The local z is then zeroed and the
            // scale reset so the bubble sits at the slot's depth and at unit size, wherever it
            // came from.
            m_bubble.transform.SetParent( transform, true);

            Vector3 tmpLocalPos = m_bubble.transform.localPosition;
            tmpLocalPos.z = 0;
            m_bubble.transform.localScale = Vector3.one;
            m_bubble.transform.localPosition = tmpLocalPos;
 
            if ( m_eventOnHasBubble != null)
                m_eventOnHasBubble(this);
        }

        public virtual void OnStartDropBubble( BubbleLogicEntity bubble)
        {
            m_incomingBubble = bubble;
        }

        public virtual BubbleLogicEntity ConsumeAmmo()
        {
            var bubble = m_bubble;
            m_bubble = null;
            return bubble;
        }

        public virtual void OnFillComplete()
        {
            // Same adoption as a finished drop: keep the world position, flatten the local z and
            // reset the scale, then raise the has-bubble event before the fill-complete event.
            m_bubble.transform.SetParent(transform, true);

            Vector3 tmpLocalPos = m_bubble.transform.localPosition;
            tmpLocalPos.z = 0;
            m_bubble.transform.localScale = Vector3.one;
            m_bubble.transform.localPosition = tmpLocalPos;
            
            if (m_eventOnHasBubble != null)
                m_eventOnHasBubble(this);

            if (m_eventOnFillComplete != null)
                m_eventOnFillComplete(this);            
        }

        protected virtual void OnDropComplete()
        {
            // The target adopts the bubble first, while this slot still holds the outgoing
            // reference, and only then is that reference cleared and the event raised.
            m_targetBubbleSlot.OnFinishDropBubble(m_dropingBubble);

            m_dropingBubble = null;

            if (m_eventOnDropComplete != null)
                m_eventOnDropComplete(this);
        }

        public virtual bool IsBusy
        {
            get
            {
                // Subclasses extend this with their own drop flags.
                return (m_incomingBubble != null || m_dropingBubble != null);
            }
        }
	}

}
