/// <summary>
/// Command value carrying one open flag for the system bar menu button.
/// </summary>
public struct SystemBarCmdCtrMenuBtn
{
    public bool open;

    public SystemBarCmdCtrMenuBtn(bool open)
    {
        this.open = open;
    }
}
