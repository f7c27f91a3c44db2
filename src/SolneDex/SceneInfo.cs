/*
 * Lists the scene kinds and maps each one to the scene name that SceneManagerService loads; None,
 * or any other value, maps to null.
 */
using System;

namespace SolneDex
{
    public class SceneInfo
    {
        public enum Type
        {
            None,
            MainMenu,
            Level,
            GamePlay,
        };
        public static string SceneTypeToName(SceneInfo.Type type)
        {
            switch (type)
            {
                case Type.GamePlay:
                    return "GamePlayScene";
                case Type.Level:
                    return "levelScene";
                case Type.MainMenu:
                    return "MainMenuScene";
            }

            return null;
        }
    }
}
