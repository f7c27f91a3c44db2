/*
 * Empty MonoBehaviour in SolneDex.Bubble with no fields or behaviour.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
    public class LevelDialogLayer : MonoBehaviour
    {
    }
}
