/*
 * Holds one entry of a user list: a head sprite, a display name, a user id, a level number, a rank
 * and a flag marking the player's own entry. The constructor sets every property. Afterwards only
 * the rank, the sprite and the level can change, each through its setter, while the name, the id
 * and the player flag stay fixed.
 */
using UnityEngine;

/// <summary>
/// 保存FB用户的数据.
/// </summary>
public class FBUserDataInfor
{
    public Sprite texture
    {
        get;
        private set;
    }

    public string name
    {
        get;
        private set;
    }

    public int levelName
    {
        get;
        private set;
    }

    public int rank
    {
        get;
        private set;
    }

    public bool isPlayer
    {
        get;
        private set;
    }

    public string userId
    {
        get;
        private set;
    }

    public void setRank(int rank)
    {
        this.rank = rank;
    }

    public void setupSprite(Sprite sprite)
    {
        this.texture = sprite;
    }

    public void setLevelName(int level)
    {
        this.levelName = level;
    }

    public FBUserDataInfor(Sprite headImage, string userName, string userId, int levelName, int rank, bool isPlayer)
    {
        texture = headImage;
        name = userName;
        this.levelName = levelName;
        this.rank = rank;
        this.isPlayer = isPlayer;
        this.userId = userId;
    }
}
