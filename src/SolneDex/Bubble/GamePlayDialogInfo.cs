/*
 * Carries a level's start-dialog data built from a LevelStatus: play-scene settings with the level
 * index, the level number, stars, a fixed lava count of 3 and the goal text for the game mode.
 * GamePlayDialog adds and removes pre-game boosters here, keeping no duplicates, and passes the
 * whole object as result data when Play is chosen.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace SolneDex.Bubble
{
    namespace Dialog
    {
        public class GamePlayDialogInfo : DialogInfo
        {
            List<PreGameBoosterType> preGameBooster = new List<PreGameBoosterType>();


            public int levelName { get; private set; }
            public int starCount { get; private set; }
            public int lavaBubblesCount { get; private set; }

            public string targetName { get; private set; }
            public bool isFbLogin { get; private set; }

            public FBUserDataInfor[] fbUserInforList { get; private set; }
            /// <summary>
            /// The parameterless form only creates empty settings; the level fields stay at their
            /// defaults and dialogType is left unset.
            /// </summary>
            public GamePlayDialogInfo()
            {
                settings = new PlaySceneEntrySettings();
            }

            public GamePlayDialogInfo(LevelStatus ls)
            {
                PlaySceneEntrySettings sceneSettings = new PlaySceneEntrySettings();
                sceneSettings.LevelIndex = ls.levelName;
                settings = sceneSettings;

                levelName = ls.levelName;
                starCount = ls.stars;
                lavaBubblesCount = 3;
                dialogType = DialogType.Type.StartGame;

                targetName = getTargetNameByMode(ls.gameMode);

            }

            public void addBoosterType(PreGameBoosterType booster)
            {
                if (!preGameBooster.Contains(booster))
                {
                    preGameBooster.Add(booster);
                }
            }

            public void setLogin(bool isLogin)
            {
                isFbLogin = isLogin;
            }

            public void setupFbInfor(FBUserDataInfor[] inforArray)
            {
                fbUserInforList = inforArray;
            }
            public void removeBoosterType(PreGameBoosterType booster)
            {
                if (preGameBooster.Contains(booster))
                {
                    preGameBooster.Remove(booster);
                }
            }

            /// <summary>
            /// Returns the stored list itself, so changes made by the caller change the boosters
            /// held here.
            /// </summary>
            public List<PreGameBoosterType> getPreGameBooster()
            {
                return preGameBooster;
            }

            private string getTargetNameByMode(LevelDefinition.GameMode mode)
            {
                // Modes outside the four cases keep "Collect gems"; for example, HIT gives
                // "Destroy the shield".
                string targetName = "Collect gems";
                switch (mode)
                {
                    case LevelDefinition.GameMode.CLASSIC: targetName = "Collect gems"; break;
                    case LevelDefinition.GameMode.HIT: targetName = "Destroy the shield"; break;
                    case LevelDefinition.GameMode.SAVE: targetName = "Pets rescue"; break;
                    case LevelDefinition.GameMode.WHEEL: targetName = "Balloon releasing"; break;
                }

                return targetName;
            }
        }
    }
}
