/*
 * Plays the first clip of a legacy Animation component once per trigger, forward or reversed, and
 * raises OnCompleted on the frame Update finds that clip no longer playing. Init must run first so
 * clipName is set. setReverse then places the clip at its start or end before play runs it.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class MenuButtonAnim : MonoBehaviour
{
    public Animation animation;
    private bool animRunning = false;
    private string clipName;
    
    internal void Init()
    {
        if(animation == null)
            animation = GetComponent<Animation>();
        if(animation.GetClipCount() == 0)
            Debug.LogError("Menu Button unset animation clip!");
        // Only the first animation state is taken; its name is the clip every other method plays
        // and queries.
        foreach (AnimationState state in animation)
        {
            clipName = state.name;
            break;
        }
    }

    internal bool isAnimRunning()
    {
        return animRunning;
    }

    private bool isPlaying()
    {
        return animation != null && animation.IsPlaying(clipName);
    }

    internal void setReverse(bool isReverse, float speed = 1f)
    {
        if (animation != null)
        {
            if (isReverse)
            {
                // Reverse starts at the end with a negative speed so the clip runs back toward
                // time 0.
                animation[clipName].normalizedTime = 1F;
                animation[clipName].speed = -speed;   
            }
            else
            {
                animation[clipName].normalizedTime = 0F;
                animation[clipName].speed = speed;
            }
        }
    }
    
    internal void play()
    {
        // animRunning blocks a restart until Update clears it after the clip finishes.
        if (!animRunning)
        {
            if (animation != null)
            {
                animation.Play(clipName);
                animRunning = true;
            }
        }
    }

    public event Action OnCompleted;

    void Update()
    {
        if (animRunning)
        {
            // Completion is found by polling each frame, so OnCompleted fires up to one frame
            // after the clip actually stops.
            if (!isPlaying())
            {
                if (OnCompleted != null)
                {
                    OnCompleted();
                }
                animRunning = false;
            }
        }
    }
}
