using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The local player inside the play scene.
    /// </summary>
    public class PlayerActor : MonoBehaviour
    {
        public static PlayerActor Instance { get; private set; }

        /// <summary>
        /// m_playerBubbleID of the bubble the player fired last.
        /// </summary>
        public int playerBubblleID { get; set; }

        public PlayerProfile playerProfile
        {
            get { return SingletonMonoBehavior<UserProfileManager>.Instance.GetPlayer(); }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
