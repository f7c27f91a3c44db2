using System;
using SolneDex.Bubble;
using UnityEngine;

/// <summary>
/// Scrolls the level map (tag "MapScroller") inside its touch frame.
/// </summary>
public class MapScroller : MonoBehaviour
{
    public bool testMode;

    public bool isScrolling;

    public Vector2 swipeVelocity;

    public bool isInited { get; private set; }

    public bool EnableMap { get; set; }

    public Rect touchFrame { get; private set; }

    public int getEnteredMapIndex
    {
        get { throw new NotImplementedException(); }
    }

    public void setTouchFrame(Rect frame)
    {
        touchFrame = frame;
    }

    public void init(LevelGame levelGame)
    {
        throw new NotImplementedException();
    }

    public void init2()
    {
        throw new NotImplementedException();
    }
}
