/*
 * Profile component holding a user id and name, with a virtual OnCreate hook run after creation.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class UserProfile : MonoBehaviour
    {
        public int m_userId { get; private set; }
        public string m_userName { get; private set; }
        /// <summary>
        /// The name is also the key under which UserProfileManager stores the profile.
        /// </summary>
        public void SetUserName(string name) { m_userName = name; }
        public virtual void OnCreate()
        {

        }
    }
}
