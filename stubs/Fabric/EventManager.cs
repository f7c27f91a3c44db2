// Stand-in for Fabric (audio middleware): EventManager, which accepts audio events and plays nothing.
using UnityEngine;

namespace Fabric
{
    public enum EventAction
    {
        PlaySound,
        SetSwitch,
    }

    public enum EventNotificationType
    {
        OnFinished,
    }

    public delegate void OnEventNotify(EventNotificationType type, string eventName, object info, GameObject gameObject);

    public class EventManager
    {
        static EventManager instance;

        static EventManager()
        {
            StandIn.ResetHook += () => instance = null;
        }

        public static EventManager Instance
        {
            get { return instance ?? (instance = new EventManager()); }
        }

        /// <summary>
        /// Every PostEvent overload here ignores its arguments and returns true, whereas Fabric's
        /// manager routes the event to its audio components.
        /// </summary>
        public bool PostEvent(string eventName, GameObject parentGameObject)
        {
            return true;
        }

        public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject)
        {
            return true;
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            return true;
        }

        /// <summary>Accepted; no notification is sent since nothing plays.</summary>
        public bool PostEventNotify(string eventName, GameObject parentGameObject, OnEventNotify notifyCallback)
        {
            return true;
        }
    }
}
