/*
 * Defines the JSON layout of level definition data and applies it to the level manager.
 * loadLevelDefinitionInfo reads the raw text from LevelManagerService and deserializes it with
 * Json.NET into a LevelDefinitionInfo. It then pushes the global settings, the unlock-all flag and
 * the level count, into the manager. Last, it copies each per-level DefinitionItem into the
 * LevelStatus the manager holds for that id. addDefinitionInfo and toSerialize build and write the
 * same structure, so the public field names serve as JSON keys in both directions.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace SolneDex.Bubble
{
    public class LevelDefinitionInfoJson
    {
        public class LevelDefinitionInfo
        {
            public class GlobalDefinitionInfo
            {
                public bool unlockAll;
                public int levelCount;
                public GlobalDefinitionInfo() { }
                public GlobalDefinitionInfo(bool unlockAll, int levelCount)
                {
                    this.unlockAll = unlockAll;
                    this.levelCount = levelCount;
                }
                public void readDefSetting(LevelManagerService lm)
                {
                    lm.setUnlockAllLevel(unlockAll, false);
                    lm.setLevelMax(levelCount);
                }
            }
            public class DefinitionInfo
            {
                //for file read ,don't modify
                public class DefinitionItem
                {
                    public string mode;
                    public int episode;
                    public int lockType;
                    public int unlockCoin;
                    public DefinitionItem() { }
                    public DefinitionItem(string mode, int episode, int lockType, int unlockCoin)
                    {
                        this.mode = mode;
                        this.episode = episode;
                        this.lockType = lockType;
                        this.unlockCoin = unlockCoin;
                    }
                    /// <summary>
                    /// Copies mode, episode and coin price into the status. A lockType equal to
                    /// NORMAL_LOCK or COIN_LOCK maps to that enum value. Any other value becomes
                    /// NORMAL_LOCK with isLocked set to false, so that level ends up unlocked.
                    /// </summary>
                    public void readDefinition(ref LevelStatus ls)
                    {
                        ls.gameMode = GameUtil.ConverToEnumMode(mode);
                        ls.episode = episode;
                        ls.unlockCoin = unlockCoin;
                        switch (lockType)
                        {
                            case (int)BaseLevelLock.LockType.NORMAL_LOCK:
                                ls.lockType = BaseLevelLock.LockType.NORMAL_LOCK;
                                break;
                            case (int)BaseLevelLock.LockType.COIN_LOCK:
                                ls.lockType = BaseLevelLock.LockType.COIN_LOCK;
                                break;
                            default:
                                ls.lockType = BaseLevelLock.LockType.NORMAL_LOCK;
                                ls.isLocked = false;
                                break;
                        }
                    }
                };
                public int id;
                public DefinitionItem definitionItem;
                public DefinitionInfo() { }
                public DefinitionInfo(int id)
                {
                    this.id = id;
                }
                public void initDefinitionItem(string mode, int episode, int lockType, int unlockCoin)
                {
                    definitionItem = new DefinitionItem(mode, episode, lockType, unlockCoin);
                }
                /// <summary>
                /// Needs definitionItem to be set, either by initDefinitionItem or by the JSON;
                /// when it is null this call throws NullReferenceException.
                /// </summary>
                public void readDefinitionItem(ref LevelStatus ls)
                {
                    definitionItem.readDefinition(ref ls);
                }
            };

            public int version;
            public GlobalDefinitionInfo globalDefinitionInfo;
            public List<DefinitionInfo> definitionInfo;
            public LevelDefinitionInfo() { }
            /// <summary>
            /// Only this constructor creates the list; Json.NET uses the parameterless one and
            /// fills the list from the JSON.
            /// </summary>
            public LevelDefinitionInfo(int v)
            {
                version = v;
                definitionInfo = new List<DefinitionInfo>();
            }
            public void initGlobalDefinitionInfo(bool unlockAll, int levelCount)
            {
                globalDefinitionInfo = new GlobalDefinitionInfo(unlockAll, levelCount);
            }
            public void readGlobalDefInfo(LevelManagerService lm)
            {
                globalDefinitionInfo.readDefSetting(lm);
            }
            /// <summary>
            /// Levels whose id has no status in the manager are logged and skipped; the others have
            /// their existing status objects updated.
            /// </summary>
            public void readDefinitionInfo(LevelManagerService lm)
            {
                foreach (DefinitionInfo dp in definitionInfo)
                {
                    LevelStatus ls = lm.getLevelStatus(dp.id);
                    if (ls != null)
                    {
                        dp.readDefinitionItem(ref ls);
                    }
                    else
                    {
                        Debug.LogError("readDefinitionInfo:cannot match level name by id");
                    }
                }
            }
            /// <summary>
            /// A level id already in the list is logged as an error and leaves the existing entry
            /// untouched; otherwise a new entry is appended.
            /// </summary>
            public void addDefinitionInfo(int level, string mode, int episode, int lockType, int unlockCoin)
            {
                foreach (DefinitionInfo dp in definitionInfo)
                {
                    int id = dp.id;
                    if (id == level)
                    {
                        Debug.LogError("addDefinitionInfo :: error have contained def item!!");
                        return;
                    }
                }
                DefinitionInfo d = new DefinitionInfo(level);
                d.initDefinitionItem(mode, episode, lockType, unlockCoin);
                definitionInfo.Add(d);
            }
            //to serialize the obj
            public string toSerialize()
            {
                // Writes every public field, including the nested global settings and the whole
                // definition list.
                return JsonConvert.SerializeObject(this);
            }
            //convert to obj
            public static LevelDefinitionInfo deserializeToObj(string serializedContents)
            {
                return JsonConvert.DeserializeObject<LevelDefinitionInfo>(serializedContents);
            }

        };

        public LevelDefinitionInfoJson(LevelManagerService lm)
        {
            _levelManager = lm;
        }
        bool parsePerLevelHeader(LevelDefinitionInfo lf)
        {
            lf.readDefinitionInfo(_levelManager);
            return true;
        }
        //load per level header
        public bool loadLevelDefinitionInfo()
        {
            // Null content returns false without logging, before any deserialization is attempted.
            string contents = _levelManager.getLevelDefinitionInfoContent();
            if (contents == null)
            {
                return false;
            }
            LevelDefinitionInfo lf = LevelDefinitionInfo.deserializeToObj(contents);
            if (lf == null)
            {
                Debug.LogError("load level definition fail, levelDefinitionInfo not found and it is bug!");
                return false;
            }
            // Global settings are applied before the per-level entries. Both helpers always return
            // true, so only the two null checks above can make this method return false.
            loadDefLevelData(lf);
            if (!parsePerLevelHeader(lf))
            {
                return false;
            }
            return true;
        }

        bool loadDefLevelData(LevelDefinitionInfo ldi)
        {
            ldi.readGlobalDefInfo(_levelManager);
            return true;
        }
        LevelManagerService _levelManager;
    };
}
