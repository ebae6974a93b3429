using UnityEngine;

public class ScreenMissionSelect : MonoBehaviour, IScreen
{
    // Set by ScreenIngame after the Nose stage; the rate popup shows once on the next Show.
    public bool showPopupRate;
    private string stageToLoad;

    public void Show()
    {
        gameObject.SetActive(true);
        // The main menu's hide animation leaves the flag set.
        ScreenManager.Instance.animating = false;

        if (showPopupRate)
        {
            showPopupRate = false;
            ScreenPopup.Instance.ShowPopupYesNo(gameObject, "Advise", "RateMessage", "OpenPage");
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Back()
    {
        if (!ScreenManager.Instance.animating)
            ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
    }

    void OpenPage()
    {
        Application.OpenURL(SaveManager.urlGooglePlay);
    }

    /// <summary>
    /// The clicked button's name is the stage's scene name.
    /// </summary>
    public void ButtonStage()
    {
        if (!ScreenManager.Instance.animating)
        {
            ScreenManager.Instance.animating = true;
            stageToLoad = UIButton.current.name;
            ScreenLoading.Instance.Show();
            Invoke("LoadStage", 1);
        }
    }

    void LoadStage()
    {
        Application.LoadLevel(stageToLoad);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1)
        {
            CharacterManager.Instance.SetCharacter();
            ScreenManager.Instance.Show(ScreenManager.Instance.screenIngame);
            ScreenLoading.Instance.Invoke("Hide", 1);
        }
    }
}
