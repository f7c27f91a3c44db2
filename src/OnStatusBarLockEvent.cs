/// <summary>
/// Two command values for the system bar, each carrying one flag: lock everything, or lock only the
/// menu button.
/// </summary>
public struct SystemBarCmdLockAll
{
    public bool lockAll;

    public SystemBarCmdLockAll(bool lockAll)
    {
        this.lockAll = lockAll;
    }
}

public struct SystemBarCmdLockMenuBtn
{
    public bool lockBtn;
    public SystemBarCmdLockMenuBtn(bool locked)
    {
        this.lockBtn = locked;
    }
}
