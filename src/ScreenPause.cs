/*
 * Pause screen over a stage. Resume restores time scale 1 and returns to the in-game screen.
 * Options opens the options screen marked as coming from here, so its Back returns to pause. Both
 * wait while animating is set.
 */
using UnityEngine;

public class ScreenPause : MonoBehaviour, IScreen
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Back()
    {
        ButtonResume();
    }

    public void ButtonResume()
    {
        if (!ScreenManager.Instance.animating)
        {
            // ScreenIngame.ButtonPause stopped time.
            Time.timeScale = 1;
            ScreenManager.Instance.Show(ScreenManager.Instance.screenIngame);
        }
    }

    public void ButtonOptions()
    {
        if (!ScreenManager.Instance.animating)
        {
            ScreenManager.Instance.screenOptions.fromMainMenu = false;
            ScreenManager.Instance.Show(ScreenManager.Instance.screenOptions);
        }
    }
}
