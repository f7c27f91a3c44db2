using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class CollectEscapeBubble : MonoBehaviour
    {
	    void Start()
	    {
	    }

	    void OnTriggerEnter2D(Collider2D other)
	    {
			Debug.LogError("CollectEscapeBubble");
		    var proxy = other.GetComponent<EntityColliderProxy>();
		    if (proxy == null)
		    {
			    Debug.LogError("No EntityColliderProxy");
			    return;
		    }
		    var entity = proxy.Entity;
		    if (entity == null)
		    {
			    Debug.LogError("No Entity" + proxy);
			    return;
		    }

		    //The BubbleRender need call DestroyBubble, to exec connectivity check
		    //When game win, the tree bubble will collected,then invoke the check. So that, the bubble won't float
		    if (entity.entityType == EntityType.Type.BubbleRender)
		    {
			    var bubbleRender = entity as BubbleRender;
				// Destroying through the bubble logic runs the connectivity check; otherwise other
				// bubbles could be left floating when tree bubbles are collected on a win.
				bubbleRender.m_logicDef.DestroyBubble(0, 0.1f);
                return;
		    }
		    entity.Despawn();
	    }
    }
}
