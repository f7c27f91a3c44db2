/*
 * Thin wrapper over PlayerPrefs for bool, int and float values, addressed either by a Keys member
 * or by a raw string name. A Keys member is turned into its enum name through the array built in
 * OnFinishPreSetup, so the Keys overloads only work after that step. Bools are stored as ints, 1
 * for true and 0 for false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex
{
    public class GameDataService : SystemService
    {
        #region method

        /// <summary>
        /// The member names themselves are the PlayerPrefs keys, so renaming a member points it at
        /// different stored data.
        /// </summary>
        public enum Keys
        {
            PlayCount,
            LastShowAdPlayCount,
            UnlimitedLifeTime,
            OpenMode,
            LastShowFreeVideoPlayCount
        }
        
        private string[] _keyNames;
        private Dictionary<string, object> _values = new Dictionary<string, object>();

        public override int InitPriority
        {
            get
            {
                return int.MinValue;
            }
        }

        public override void OnFinishPreSetup()
        {
            // Enum.GetNames returns names ordered by underlying value, so indexing by (int)key
            // matches while the members keep their default values 0 to 4.
            _keyNames = System.Enum.GetNames(typeof(Keys));
            
            base.OnFinishPreSetup();
        }
        #region method
        internal bool GetBool(Keys key, bool value = false)
        {
            string name = _keyNames[(int)key];
            return GetBool(name, value);
        }

        internal bool GetBool(string name, bool value = false)
        {
            // Any stored int above 0 reads as true. A missing key returns the default, passed in
            // as 1 or 0.
            return PlayerPrefs.GetInt(name, value ? 1 : 0) > 0;
        }
        internal void SetBool(Keys key, bool value)
        {
            string name = _keyNames[(int)key];
            SetBool(name, value);
        }
        internal void SetBool(string name, bool value)
        {
            PlayerPrefs.SetInt(name, value ? 1 : 0);
        }


        internal int GetInt(Keys key, int value = 0)
        {
            string name = _keyNames[(int)key];
            return GetInt(name, value);
        }
        internal int GetInt(string name, int value = 0)
        {
            return PlayerPrefs.GetInt(name, value);
        }
        internal void SetInt(Keys key, int value)
        {
            string name = _keyNames[(int)key];
            SetInt(name, value);
        }
        internal void SetInt(string name, int value)
        {
            PlayerPrefs.SetInt(name, value);
        }




        internal float GetFloat(Keys key, float value = 0)
        {
            string name = _keyNames[(int)key];
            return GetFloat(name, value);
        }
        internal float GetFloat(string name, float value = 0)
        {
            return PlayerPrefs.GetFloat(name, value);
        }
        internal void SetFloat(Keys key, float value)
        {
            string name = _keyNames[(int)key];
            SetFloat(name, value);
        }
        internal void SetFloat(string name, float value)
        {
            PlayerPrefs.SetFloat(name, value);
        }
        #endregion
        #endregion
    }
}
