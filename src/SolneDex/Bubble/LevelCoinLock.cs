/*
 * Level lock that stores a coin price and reports the level as locked while its lock type is
 * COIN_LOCK; lockLevel and unlockLevel switch that type between COIN_LOCK and UNLOCK.
 */
namespace SolneDex.Bubble
{
    public class LevelCoinLock : BaseLevelLock
    {
        private int _unlockCoin;

        public LevelCoinLock(int levelName, int unlockCoin)
            : base(levelName)
        {
            _lockType = LockType.COIN_LOCK;
            _unlockCoin = unlockCoin;
        }

        public override bool isLocked()
        {
            return _lockType == LockType.COIN_LOCK;
        }
        public override bool CanUnLock()
        {
            return false;
        }

        public override void lockLevel()
        {
            _lockType = LockType.COIN_LOCK;
        }

        public override void unlockLevel()
        {
            _lockType = LockType.UNLOCK;
        }
    }
}
