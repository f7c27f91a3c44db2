/*
 * Plays one sound by posting a Fabric event for the sound type. It despawns itself when the event
 * reports that it has finished, or after two seconds.
 */
using UnityEngine;
using SDK;
using SolneDex.Bubble.Audio;
using Fabric;

namespace SolneDex.Bubble
{
	public class SfxSoundEntity : EntityBase
	{
		public override EntityType.Type entityType => EntityType.Type.SfxSound;
		public void SetPositionToAudioListener()
		{
			this.transform.position = SingletonMonoBehavior < MainAudioListener>.Instance.transform.position;
		}

		 

		public void Play(SfxSoundType type, GameObject fromObject = null)
		{
			string eventName = AudioManager.SfxSoundTypeToEventName(type);

			// The event plays on fromObject when one is given, and otherwise on this entity, which
			// SetPositionToAudioListener can place at the listener's position.
			Fabric.EventManager.Instance.PostEventNotify(eventName, fromObject != null ?fromObject:gameObject, OnEventNotify);
            
            Despawn(2f);
         
		}

		void OnEventNotify(EventNotificationType type, string eventName, object info, GameObject gameObject)
		{
            if(type == EventNotificationType.OnFinished)
            {
                Despawn();
            }
		}
	}
}
