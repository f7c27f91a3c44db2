/// <summary>
/// Event value with one flag telling whether the menu button was clicked.
/// </summary>
public struct OnMenuButtonClickedEvent
{
    public bool clickedMenuBtn;
    public OnMenuButtonClickedEvent(bool isClicked)
    {
        this.clickedMenuBtn = isClicked;
    }
}
