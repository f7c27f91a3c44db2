using System;
using System.IO;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// Static helpers: file writing, level-mode parsing, grid coordinate conversions and gizmos.
    /// </summary>
    public static class GameUtil
    {
        /// <summary>
        /// Writes the text to the file, creating its folder when needed. Returns false when the
        /// write fails.
        /// </summary>
        public static bool WriteFile(string path, string content)
        {
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.WriteAllText(path, content);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("WriteFile " + path + " failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Maps the mode name of the level files ("classic", "wheel", "hit", "save") to the game
        /// mode. An unknown name is logged and gives the default mode.
        /// </summary>
        public static LevelDefinition.GameMode ConverToEnumMode(string mode)
        {
            switch (mode)
            {
                case "classic":
                    return LevelDefinition.GameMode.CLASSIC;
                case "wheel":
                    return LevelDefinition.GameMode.WHEEL;
                case "hit":
                    return LevelDefinition.GameMode.HIT;
                case "save":
                    return LevelDefinition.GameMode.SAVE;
                default:
                    Debug.LogError("unknown game mode " + mode);
                    return default(LevelDefinition.GameMode);
            }
        }

        /// <summary>
        /// Even rows (the roof row 0 among them) are long: they hold 11 columns, odd rows 10 and
        /// sit half a cell to the right.
        /// </summary>
        public static bool IsLongRow(int y)
        {
            return (y & 1) == 0;
        }

        public static HexPoint OffsetPointToHexPoint(int x, int y)
        {
            return new HexPoint(x - (y >> 1), y);
        }

        public static HexPoint OffsetPointToHexPoint(Vector2Int offset)
        {
            return OffsetPointToHexPoint(offset.x, offset.y);
        }

        public static void HexPointToOffsetPoint(int hexX, int hexY, out int x, out int y)
        {
            x = hexX + (hexY >> 1);
            y = hexY;
        }

        public static Vector2Int HexPointToOffsetPoint(HexPoint point)
        {
            int x, y;
            HexPointToOffsetPoint(point.X, point.Y, out x, out y);
            return new Vector2Int(x, y);
        }

        public static void DrawGizmosRect(Rect rect)
        {
            Vector3 a = new Vector3(rect.xMin, rect.yMin, 0);
            Vector3 b = new Vector3(rect.xMax, rect.yMin, 0);
            Vector3 c = new Vector3(rect.xMax, rect.yMax, 0);
            Vector3 d = new Vector3(rect.xMin, rect.yMax, 0);
            Gizmos.DrawLine(a, b);
            Gizmos.DrawLine(b, c);
            Gizmos.DrawLine(c, d);
            Gizmos.DrawLine(d, a);
        }

        public static void DrawGizmosRect(Bounds bounds)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            DrawGizmosRect(new Rect(min.x, min.y, max.x - min.x, max.y - min.y));
        }

        /// <summary>
        /// Size of the sprite in world units at scale 1.
        /// </summary>
        public static Vector2 GetSpriteOriginalSize(Sprite sprite)
        {
            Vector3 size = sprite.bounds.size;
            return new Vector2(size.x, size.y);
        }
    }
}
