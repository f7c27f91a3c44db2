/*
 * A lock for one level that reports locked until unlockLevel runs, and allows unlocking only when
 * every earlier level is unlocked.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class LevelNormalLock : BaseLevelLock
    {
        private LevelManagerService _levelManager;

		public LevelNormalLock (LevelManagerService lm,int levelName) : base(levelName)
        {
            _levelManager = lm;
			_lockType = LockType.NORMAL_LOCK;
        }

		public override bool isLocked()
		{
			return _lockType == LockType.NORMAL_LOCK;
		}

		public override bool CanUnLock()
		{
			bool result = true;
			// Checks levels 1 to _levelName - 1: level 4 checks 1, 2 and 3, while level 1 checks
			// none and can always unlock.
			for(int i = 1;i < _levelName; ++ i)
			{
				LevelStatus ls  = _levelManager.getLevelStatus (i);
				if (ls.isLocked) {
					result = false;
					break;
				}
			}
			return result;
		}


		public override void lockLevel()
		{
			_lockType = BaseLevelLock.LockType.NORMAL_LOCK;
		}
		public override void unlockLevel()
		{
			_lockType = BaseLevelLock.LockType.UNLOCK;
		}
    }

}
