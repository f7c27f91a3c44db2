/*
 * Holds unlock data for animal friends and reads and writes each friend's unlocked flag.
 * UnlockAnimalFriendInfoList finds an entry by level or by friend type. PipiFriendHelper maps a
 * game mode to a friend and stores the flag in GameDataService under the type's name plus
 * "_unlock".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.Bubble
{
    public class UnlockAnimalFriendInfo
    {
        public int levelName { get; private set; }
        public PlotCharacterHead.CharacterName.Name typeName { get; private set; }
        public string fullName { get; private set; }
        public string Desc { get; private set; }
        public UnlockAnimalFriendInfo(PlotCharacterHead.CharacterName.Name type, string fullName, string des, int level)
        {
            this.typeName = type;
            this.fullName = fullName;
            this.Desc = des;
            this.levelName = level;
        }
    }
    public class UnlockAnimalFriendInfoList
    {
        public List<UnlockAnimalFriendInfo> unluckFriendsSettingList;
        public UnlockAnimalFriendInfoList()
        {

        }

        /// <summary>
        /// Returns the first entry whose levelName equals level, or null. The list must be assigned
        /// first, since the constructor leaves it null.
        /// </summary>
        public UnlockAnimalFriendInfo existUnluckLevel(int level)
        {
            foreach (var x in unluckFriendsSettingList)
            {
                if(x.levelName == level)
                {
                    return x;
                }
            }
            return null;
        }

        public UnlockAnimalFriendInfo GetFriendInfoByName(PipiFriendType type)
        {
            // Compares the two enums by integer value, so the name enum and PipiFriendType must
            // share numbering; returns null when nothing matches.
            return unluckFriendsSettingList.Where(e => (int)e.typeName == (int)type).FirstOrDefault();
        }
    }
    public class PipiFriendHelper
    {
        public PipiFriendHelper()
        {

        }
        public static bool IsUnLock(PipiFriendType type)
        {
            return SingletonMonoBehavior<GameDataService>.Instance.GetBool(type.ToString() + "_unlock");
        }

        public static void Unlock(PipiFriendType type)
        {
            SingletonMonoBehavior<GameDataService>.Instance.SetBool(type.ToString() + "_unlock", true);
        }

        /// <summary>
        /// Any mode outside these four maps to PipiFriendType.None.
        /// </summary>
        public static PipiFriendType GetFromGameMode(LevelDefinition.GameMode gameMode)
        {
            switch(gameMode)
            {
                case LevelDefinition.GameMode.CLASSIC:
                    return PipiFriendType.Joey;
                case LevelDefinition.GameMode.HIT:
                    return PipiFriendType.Allen;
                case LevelDefinition.GameMode.WHEEL:
                    return PipiFriendType.Leno;
                case LevelDefinition.GameMode.SAVE:
                    return PipiFriendType.Poppy;
            }
            return PipiFriendType.None;
        }
    }
}
