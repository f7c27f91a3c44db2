/*
 * Event payloads for bubble play. Two classes with identical fields describe a fired player
 * bubble's hit results, whether it damaged a target, and whether it matched and with which
 * bubbles: one is for before matching and one for after. Two structs carry a level number for
 * replaying and for moving to the next level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// 玩家泡泡发射后的碰撞等事件.
    /// </summary>
    internal class OnPlayerBubblePreMatchEvent
    {
        public List<BubbleHitResult> hitResults;

        public BubbleLogicEntity bubble;

        public bool hasTargetDamaged;

        public bool hasMatch;

        public List<BubbleLogicEntity> matchResult;
    }

    /// <summary>
    /// 玩家泡泡发射后的碰撞等事件.
    /// </summary>
    internal class OnPlayerBubblePostMatchEvent
    {
        public List<BubbleHitResult> hitResults;

        public BubbleLogicEntity bubble;

        public bool hasTargetDamaged;

        public bool hasMatch;

        public List<BubbleLogicEntity> matchResult;
    }
}

/// <summary>
/// 游戏重玩.
/// </summary>
public struct OnGameReplayEvent
{
    public int level;

    public OnGameReplayEvent(int level)
    {
        this.level = level;
    }
}

/// <summary>
/// 游戏下一局玩.
/// </summary>
public struct OnGameNextPlayEvent
{
    public int levelName;

    public OnGameNextPlayEvent(int level)
    {
        this.levelName = level;
    }
}
