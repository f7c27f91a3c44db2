/*
 * A Unity component whose Start and Update methods are empty, so it adds no per-frame work.
 */
using UnityEngine;

public class PlotDialogCutScene : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
