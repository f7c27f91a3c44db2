/*
 * Describes a level's lock by level number and lock type, with the type defaulting to NORMAL_LOCK.
 * In this base every level reports locked and unlockable, lockLevel and unlockLevel do nothing,
 * and all four of these members are virtual.
 */
using UnityEngine;
namespace SolneDex.Bubble
{
    public class BaseLevelLock
    {
        public enum LockType
        {
            UNLOCK,
            NORMAL_LOCK,
            COIN_LOCK
        }

        protected int _levelName;

        public bool isCoinLock()
        {
            return (_lockType == LockType.COIN_LOCK);
        }

        public bool isNormalLock()
        {
            return (_lockType == LockType.NORMAL_LOCK);
        }

        /// <summary>
        /// isCoinLock and isNormalLock read this field; nothing in this class sets UNLOCK or
        /// COIN_LOCK.
        /// </summary>
        protected LockType _lockType = LockType.NORMAL_LOCK;

        public BaseLevelLock(int levelName)
        {
            _levelName = levelName;
        }

        public virtual bool isLocked()
        {
            return true;
        }

        public virtual bool CanUnLock()
        {
            return true;
        }

        public virtual void lockLevel()
        {
           
        }

        public virtual void unlockLevel()
        {
            
        }
    }
}
