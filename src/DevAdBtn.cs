/// <summary>
/// Status bar button for a developer ad whose visibility comes from one check: it is hidden for
/// ad-free players or up to NONE_AD_LEVEL, and otherwise follows the ad proxy's switch. Init caches
/// the profile and level manager and runs the check, and showBar and each focus change rerun it.
/// </summary>
public class DevAdBtn : SolneDex.Bubble.StatusBarItem
{
    bool isActived = false;

    private bool isInited = false;

    SolneDex.Bubble.PlayerProfile playerProfile;
    SolneDex.Bubble.LevelManagerService levelManager;

    void Awake()
    {

    }


    public override SolneDex.Bubble.StatusBar.ItemType itemType
    {
        get
        {
            return SolneDex.Bubble.StatusBar.ItemType.DEV_AD;
        }
    }

    private bool IsShowDevAd()
    {
        int levelName = levelManager.getLastUnlockLevel();
        // A last unlocked level equal to NONE_AD_LEVEL still counts as ad-free, so with that limit
        // at 5, level 5 hides the button and level 6 defers to the switch.
        bool isUnlockLevel = playerProfile.m_IsNoneAdsPlayer
            || levelName <= playerProfile.NONE_AD_LEVEL;
        bool onAdsSwitcher = AN_VungleAdProxy.getDevAdSwtich();
        return isUnlockLevel ? false : onAdsSwitcher;
    }

    public override void Init(SolneDex.Bubble.StatusBar sb)
    {
        base.Init(sb);
        playerProfile = SingletonMonoBehavior<SolneDex.Bubble.UserProfileManager>.Instance.GetPlayer();
        levelManager = SingletonMonoBehavior<SolneDex.Bubble.LevelManagerService>.Instance;
        gameObject.SetActive(IsShowDevAd());
        isInited = true;
    }

    public override void showBar()
    {
        gameObject.SetActive(IsShowDevAd());
    }

    public override void hideBar()
    {

    }

    public void OnDevAdClicked()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        AN_VungleAdProxy.devAdClick();
    }

    void OnApplicationFocus (bool focusStatus)
    {
        // Before Init the cached profile and level manager are unset, and the check would
        // dereference them.
        if (!isInited) {
            return;
        }
        gameObject.SetActive(IsShowDevAd());
    }

}
