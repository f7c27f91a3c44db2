/*
 * Keeps the player's per-level progress for the bubble game and answers questions about it:
 * unlocks, stars, scores and saving. Progress lives in a list of LevelStatus where level N sits at
 * index N - 1. setLevelMax fills that list once with locked defaults, and the other methods read
 * it through getLevelStatus. OnFinishSetup runs a one-time load: level definitions first, then
 * user info through a helper built in Awake and given this service, then the binary level loader.
 * Saving either writes straight through the user-info helper or runs the write in a coroutine
 * under a lock.
 */
using SolneDex.Bubble;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class LevelManagerService : SystemService
    {
        /// <summary>
        /// Joined to the persistent data path by getStoreFile.
        /// </summary>
        private static readonly string LEVEL_USER_INFO_FILE = "LevelUserInfo.json";
        private static readonly string LEVEL_DEFINITION_FILE = "levelDefinitionInfo";
        private static readonly string LEVEL_PREFIX = "level-data/LevelSetting/";

        private LevelUserInfoJson mUserInfoJson;
        private List<LevelStatus> mLevelsInfo = new List<LevelStatus>();
        private LevelLoaderBin mLevelLoader;
        private int mMaxLevel;
        private bool mUnlockAllLevel;
        private Object thisLock = new Object();
        private string writAblePath;

        

        /// <summary>
        /// Builds the helpers in Awake so they exist before OnFinishSetup calls loadLevelInfo.
        /// </summary>
        private void Awake()
        {
            mUserInfoJson = new LevelUserInfoJson(this);
            mLevelLoader = new LevelLoaderBin();
        }

        public static string getLevelFile()
        {
            return "level-data/levelBig";
        }

        private string getSettingsFile(string fileName)
        {
            return LEVEL_PREFIX + fileName;
        }

        public string getStoreFile()
        {
            // writAblePath is only set in loadLevelInfo. Before that it is null, and string
            // concatenation treats null as empty, so the result is "/LevelUserInfo.json".
            return writAblePath + "/" + LEVEL_USER_INFO_FILE;
        }

        public override void OnFinishSetup()
        {
            loadLevelInfo();
            base.OnFinishSetup();
        }

        private void loadLevelInfo()
        {
            // Runs the load only once. If any level entries already exist, the whole method is
            // skipped, including setting writAblePath.
            if (mLevelsInfo.Count != 0)
            {
                return;
            }

            writAblePath = Application.persistentDataPath;
            // load level definition info content
            var definitionInfo = new LevelDefinitionInfoJson(this);
            bool _isSucc = definitionInfo.loadLevelDefinitionInfo();
            // A failed definition load is only logged; user info and the level loader are still
            // loaded.
            if (!_isSucc)
            {
                Debug.LogError("load level definition info data fail!");
            }


            // load user info content
            mUserInfoJson.loadLevelUserInfo();

            mLevelLoader.Open(false);
            mLevelLoader.readRecordedLevelPos();
        }

        public int getTotalStars()
        {
            int total = 0;
            foreach (var status in mLevelsInfo)
            {
                total += status.stars;
            }

            return total;
        }

        public string getLevelDefinitionInfoContent()
        {
            // load level definition info content
            string path = getSettingsFile(LEVEL_DEFINITION_FILE);
            var textAsset = Resources.Load<TextAsset>(path);
            if (textAsset != null)
            {
                return textAsset.text;
            }

            // fail
            return null;
        }

        /// <summary>
        /// Returns the highest level number that is unlocked and has a normal lock, ignoring
        /// coin-locked levels, with 1 as the floor. Example: levels 1 to 3 unlocked with normal
        /// locks and level 5 unlocked with a coin lock gives 3.
        /// </summary>
        public int getLastUnlockLevel()
        {
            var lastUnlock = 1;
            foreach (var status in mLevelsInfo)
            {
                if (!status.isLocked
                    && status.lockType == BaseLevelLock.LockType.NORMAL_LOCK)
                {
                    lastUnlock = Mathf.Max(lastUnlock, status.levelName);
                }
            }

            return lastUnlock;
        }

        // score: 0 fail  other: win
        public void updateScore(int level, int score)
        {
            // Through getLevelStatus, a level number outside 1..Count makes the list indexer
            // throw.
            var status = getLevelStatus(level);
            // A score of 0 means a failed attempt, so it changes neither score. Example: best 500
            // and new score 300 gives last 300 and best 500.
            if (isValidScore(score) && !status.isLocked)
            {
                status.lastScore = score;
                status.bestScore = Mathf.Max(status.bestScore, score);
            }
        }

        public void updateStars(int level, int stars)
        {
            var status = getLevelStatus(level);
            // Stars only ever go up, and never on a locked level.
            if (!status.isLocked && status.stars < stars)
            {
                status.stars = stars;
            }
        }

        private bool isValidScore(int score)
        {
            return score > 0;
        }


        // unlock level if conditions satisfied
        public void unlockLevel(int level)
        {
            var curStatus = getLevelStatus(level);

            // Uses a normal lock by default and swaps in a coin lock carrying the level's stored
            // coin cost when its lockType is COIN_LOCK.
            BaseLevelLock tmpLock = new LevelNormalLock(this, level);
            if (curStatus.lockType == BaseLevelLock.LockType.COIN_LOCK)
            {
                tmpLock = new LevelCoinLock(level, curStatus.unlockCoin);
            }

            // If the condition fails, the status is left as it is. This method never locks a
            // level.
            var isUnlockConditionSatisfy = tmpLock.CanUnLock();
            if (isUnlockConditionSatisfy)
            {
                curStatus.isLocked = false;
            }
        }

        /// <summary>
        /// Counts the same set getLastUnlockLevel scans: unlocked levels with a normal lock.
        /// </summary>
        public int getUnlockedTotalLevels()
        {
            int totalUnlock = 0;
            foreach (var status in mLevelsInfo)
            {
                if (!status.isLocked
                    && status.lockType == BaseLevelLock.LockType.NORMAL_LOCK)
                {
                    totalUnlock++;
                }
            }

            return totalUnlock;
        }

        // lock level
        public void lockLevel(int level)
        {
            var curStatus = getLevelStatus(level);
            curStatus.isLocked = true;
        }

        public string getLevelJsonContent(int levelName)
        {
            var textAsset = Resources.Load<TextAsset>("level-data/NewLevelData/CoveredLevel/level" + levelName);
            if (textAsset != null)
            {
                return textAsset.text;
            }

            // fail
            return null;
        }


        private GameType gameTypeFromString(string str)
        {
            // Matches exact lowercase strings with spaces; anything else gives INVALID.
            switch (str)
            {
                case "clear top":
                    return GameType.CLEAR_TOP;
                case "save friend":
                    return GameType.SAVE_FRIEND;
            }

            return GameType.INVALID;
        }

        private IEnumerator syncLevelInfoToFile(LevelStatus status)
        {
            // The write happens under thisLock. StartCoroutine runs the body at once up to yield
            // break.
            lock (thisLock)
            {
                // sync data to local file
                mUserInfoJson.syncDataToFile(status, true);
            }
            yield break;
        }

        public bool saveLevelData(int levelName, bool needWrite)
        {
            var status = getLevelStatus(levelName);
            // Locked levels are never saved, and the caller gets false.
            if (status.isLocked)
            {
                return false;
            }

            if (needWrite)
            {
                StartCoroutine(syncLevelInfoToFile(status));

                // Returns true without seeing the result of the write the coroutine started.
                return true;
            }
            else
            {
                return mUserInfoJson.syncDataToFile(status, needWrite);
            }
            
        }

        public bool addLevelInfo(LevelStatus levelInfo)
        {
            // Rejects any level whose number is not above the current count. Example: with 3
            // entries, level 3 maps to index 2 and is rejected, while level 4 is appended. Because
            // entries are appended rather than placed, adding levels in order 1, 2, 3 keeps index
            // equal to number minus one.
            var index = levelInfo.levelName - 1;
            if (index < mLevelsInfo.Count)
            {
                Debug.LogError("level name " + levelInfo.levelName + " is added!");
                return false;
            }

            mLevelsInfo.Add(levelInfo);
            return true;
        }
        

        public LevelDefinition loadLevel(int levelName)
        {
            bool isSucc = mLevelLoader.loadLevel(levelName);
            if (isSucc)
                return mLevelLoader.levelDefinition;
            else
                return null;
        }

        public LevelStatus getLevelStatus(int levelName)
        {
            // Maps level 1 to index 0. An out-of-range number throws before the null check, so
            // that check only catches a null entry.
            var index = levelName - 1;
            var obj = mLevelsInfo[index];
            if (obj == null)
            {
                Debug.LogError("cannot find the level info");
            }

            return obj;
        }

        public bool isAvailableLevel(int level)
        {
            // A valid level is any number from 1 up to the value given to setLevelMax.
            return level >= 1 && level <= mMaxLevel;
        }

        public bool isUnlockAllLevel()
        {
            return mUnlockAllLevel;
        }

        public void setUnlockAllLevel(bool unlocked, bool isForced = false)
        {
            mUnlockAllLevel = unlocked;
            // Only a forced call rewrites existing entries. Otherwise the flag affects only
            // entries that setLevelMax creates later.
            if (isForced)
            {
                // reset level status
                foreach (var status in mLevelsInfo)
                {
                    status.isLocked = !unlocked;
                }
            }
        }

        public int getLevelMax()
        {
            return mMaxLevel;
        }

        public void setLevelMax(int max)
        {
            // Works only once: it rejects a non-positive max, and it ignores any call after the
            // list is filled. Only the non-positive case is logged.
            if (max <= 0 || mLevelsInfo.Count > 0)
            {
                if (max <= 0)
                    Debug.LogError("cannot set max valu less-than zero");
                return;
            }

            mMaxLevel = max;
            mLevelsInfo.Clear();

            // init default value
            for (int i = 1; i <= max; i++)
            {
                var levelStatus = new LevelStatus();
                levelStatus.bestScore = levelStatus.lastScore = 0;
                levelStatus.gameMode = LevelDefinition.GameMode.CLASSIC;
                levelStatus.lockType = BaseLevelLock.LockType.NORMAL_LOCK;
                levelStatus.isLocked = true;
                if (mUnlockAllLevel)
                {
                    levelStatus.isLocked = false;
                }
                levelStatus.stars = 0;
                levelStatus.levelName = i;
                addLevelInfo(levelStatus);
            }
        }
    }
}
