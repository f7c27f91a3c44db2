/// <summary>
/// Event value with two flags: whether the menu button animation is starting, and the opened state.
/// </summary>
public struct OnMenuBtnAnim
{
    public bool isAnimStart;
    public bool isOpened;

    public OnMenuBtnAnim(bool isStart, bool isOpened)
    {
        this.isAnimStart = isStart;
        this.isOpened = isOpened;
    }
}
