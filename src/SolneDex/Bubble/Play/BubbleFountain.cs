using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// After a win, fires the ammo left in the queue as a bonus fountain.
    /// </summary>
    public class BubbleFountain : MonoBehaviour
    {
        public bool IsRunning { get; private set; }

        public void StartFountain()
        {
            throw new NotImplementedException();
        }
    }
}
