using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A gadget may appear from fromPos after a shot, or at game start.
    /// </summary>
    public struct OnSpawnGadageEvent
    {
        public bool isSpawn;

        public Vector3 fromPos;

        public bool isGameStart;
    }
}
