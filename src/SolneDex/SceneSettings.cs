/*
 * Empty base for settings passed into a scene load; loaders cast it to their own subtype.
 */
using UnityEngine;

namespace SolneDex
{
    public class SceneSettings
    {

    }
}
