/*
 * Serializable pairing of a target behaviour and a method name, invoked by message only in play
 * mode.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace I2.Loc
{
	[Serializable]
	public class EventCallback
	{
		public MonoBehaviour Target;
        public string MethodName = string.Empty;
		public void Execute( Object Sender = null )
		{
			// The target's truth test fails for destroyed objects. DontRequireReceiver makes a
			// missing method a silent no-op instead of an error.
			if (Target && Application.isPlaying)
				Target.SendMessage( MethodName, Sender, SendMessageOptions.DontRequireReceiver );
		}
	}
}
