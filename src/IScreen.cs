/// <summary>
/// What ScreenManager needs of a screen: show, hide and handling of back.
/// </summary>
public interface IScreen
{
    void Show();
    void Hide();
    void Back();
}
