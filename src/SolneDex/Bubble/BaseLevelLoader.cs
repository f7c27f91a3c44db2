/*
 * Holds a LevelDefinition for a level; the virtual loadLevel returns false in this base.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class BaseLevelLoader {

        public LevelDefinition levelDefinition;

        public BaseLevelLoader() { }

        public virtual bool loadLevel(int levelName)
        {
            return false;
        }
    }
}
