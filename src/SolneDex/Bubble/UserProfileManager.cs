/*
 * Service that keeps user profiles by name as components on a "Users" child object. Awake creates
 * that child. GetPlayer creates the player profile on first use, names it, calls OnCreate and
 * registers it, so later calls return the same instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex.Bubble
{
    public class UserProfileManager : SystemService
    {
        GameObject _userGoRoot;

        Dictionary<string, UserProfile> _userMap = new Dictionary<string, UserProfile>();


        void Awake()
        {
            if (_userGoRoot == null)
            {
                _userGoRoot = new GameObject("Users");
                // Passing false keeps the child's local transform values, so it sits at the
                // parent's origin.
                _userGoRoot.transform.SetParent(transform, false);
            }
        }
        
        public void LoadFromSettings()
        {

        }

        /// <summary>
        /// Needs Awake to have run first, since the profile is added to _userGoRoot. Every profile
        /// is a component on that one GameObject.
        /// </summary>
        public PlayerProfile GetPlayer()
        {
            var userProfile = GetUserProfile("Player");
            if (userProfile == null)
            {
                userProfile = _userGoRoot.AddComponent<PlayerProfile>();
                userProfile.SetUserName("Player");
                userProfile.OnCreate();
                _userMap.Add(userProfile.m_userName, userProfile);
            }

            // Returns null if something other than a PlayerProfile was registered under "Player".
            return userProfile as PlayerProfile;
        }


        /// <summary>
        /// Returns null for unknown names. A null name makes the dictionary lookup throw.
        /// </summary>
        public UserProfile GetUserProfile(string userName)
        {
            UserProfile user;
            if (_userMap.TryGetValue(userName, out user))
            {
                return user;
            }
            return null;
        }

    }

}
