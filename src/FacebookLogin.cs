/*
 * Fills a logged-in panel with the player and up to three friend entries taken from a linked list,
 * and hides that panel when the user is not logged in. FBLogoutLayout shows its own object in the
 * opposite state. Each FBUserInforPanel copies name, level and rank text and an optional head
 * sprite from an FBUserDataInfor and remembers its userId. A later head-image update therefore
 * changes only the panel whose stored id matches. updateFriendsLoginInfo calls init before it
 * indexes the friend slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using SolneDex.Bubble.Dialog;

public class FBLoginLayout : MonoBehaviour
{
    public FBUserInforPanel palyer = null;
    public FBUserInforPanel friend1 = null;
    public FBUserInforPanel friend2 = null;
    public FBUserInforPanel friend3 = null;
    /// <summary>
    /// Friend slots in fixed order (friend1, friend2, friend3), filled lazily by init; the player
    /// panel is not part of this list.
    /// </summary>
    List<FBUserInforPanel> userInfo = new List<FBUserInforPanel>();

    internal void init()
    {
        // The count guard keeps repeated calls from appending the same three panels again.
        if (userInfo.Count == 0)
        {
            userInfo.Add(friend1);
            userInfo.Add(friend2);
            userInfo.Add(friend3);
        }
    }

    /// <summary>
    /// Sent to all four panels, but each panel ignores it unless its stored userId equals
    /// info.userId, so one downloaded texture lands only where that user is shown.
    /// </summary>
    public void updateHeadImage(FBUserDataInfor info)
    {
        this.palyer.UpdateHeadImage(info);
        this.friend1.UpdateHeadImage(info);
        this.friend2.UpdateHeadImage(info);
        this.friend3.UpdateHeadImage(info);
    }

    public void updatePlayerUI(FBUserDataInfor player)
    {
        if(player == null)
        {
            Debug.Log("FacebookManager:updatePlayerUI===========> player is null");
            return;
        }
        this.palyer.updateUI(player);
    }

    public void updateFriendsLoginInfo(LinkedList<FBUserDataInfor> infoList, GamePlayDialogInfo gameInfo,bool isLogined)
    {
        if (!isLogined)
        {
            Debug.Log("FacebookManager:updateLoginInfo:==============>isLogined = " + isLogined);
            this.gameObject.SetActive(false);
            return;
        }
        init();
        int index = 0;
        // Player entries go to the player panel wherever they sit in the list; other entries fill
        // friend slots in list order. For example [A, player, B] puts A in friend1 and B in
        // friend2, and friend3 is hidden by the loop below. Friends past the third are dropped.
        for (LinkedListNode<FBUserDataInfor> nextNode = infoList.First; nextNode!=null;)
        {
            LinkedListNode<FBUserDataInfor> node = nextNode;
            nextNode = node.Next;
            FBUserDataInfor info = node.Value;
            if (info.isPlayer)
            {
                updatePlayerUI(info);
            }
            else if (index < userInfo.Count)
            {
                userInfo[index].updateUI(info);
                index ++;
            }
        }
        // Any friend slot left unfilled gets null, which hides it.
        for (; index < userInfo.Count; index++)
        {
            userInfo[index].updateUI(null);
        }
        this.gameObject.SetActive(true);
    }
    
}

public class FBLogoutLayout : MonoBehaviour
{
    public void Show(bool isLogined)
    {
        this.gameObject.SetActive(!isLogined);
    }
}

public class FBUserInforPanel : MonoBehaviour
{
    public bool isPlayer = false;
    public Image headImage = null;
    public TextMeshProUGUI userName = null;
    public TextMeshProUGUI levelName = null;
    public TextMeshProUGUI  rankName = null;
    public string userId{ get; private set;}
    public void updateUI(FBUserDataInfor info)
    {
        if(info == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // A null texture keeps the previous sprite here, whereas UpdateHeadImage assigns the
        // texture even when it is null.
        if(info.texture != null)
        {
            this.headImage.overrideSprite = info.texture;
        }
        this.userName.text = info.name;
        this.levelName.text = info.levelName.ToString();
        this.rankName.text = info.rank.ToString();
        // Stored so UpdateHeadImage can match later texture updates to this panel.
        this.userId = info.userId;
        this.gameObject.SetActive(true);
    }

    public void UpdateHeadImage(FBUserDataInfor info)
    {
        if (info != null && this.userId == info.userId)
        {
            this.headImage.overrideSprite = info.texture;
        }
    }
}
