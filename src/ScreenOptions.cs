/*
 * Options screen reached from the main menu or the pause screen. fromMainMenu, set by the caller
 * before Show, picks where Back returns. Buttons do nothing while ScreenManager.animating is set.
 * The almanac opens on top through ShowUpon, so options stays in the stack below it.
 */
using UnityEngine;

public class ScreenOptions : MonoBehaviour, IScreen
{
    public bool fromMainMenu;

    public void Show()
    {
        gameObject.SetActive(true);
        // The screen it came from may have left the flag set by its hide animation.
        ScreenManager.Instance.animating = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Back()
    {
        // The Escape key from ScreenManager takes the same path and checks as the button.
        ButtonBack();
    }

    public void ButtonBack()
    {
        if (!ScreenManager.Instance.animating)
        {
            if (fromMainMenu)
                ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
            else
                ScreenManager.Instance.Show(ScreenManager.Instance.screenPause);
        }
    }

    public void ButtonCredits()
    {
        if (!ScreenManager.Instance.animating)
            ScreenManager.Instance.Show(ScreenManager.Instance.screenCredits);
    }

    public void ButtonAlmanac()
    {
        if (!ScreenManager.Instance.animating)
            ScreenManager.Instance.ShowUpon(ScreenManager.Instance.screenAlmanac);
    }
}
