using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows and hides the screens and keeps them in a stack; the back key goes to the top one.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public static ScreenManager Instance;

    public ScreenIngame screenIngame;
    public ScreenDialogue screenDialogue;
    public ScreenMainMenu screenMainMenu;
    public ScreenOptions screenOptions;
    public ScreenMissionSelect screenMissionSelect;
    public ScreenPause screenPause;
    public ScreenMissionFail screenMissionFail;
    public ScreenCreditsGameOver screenCreditsGameOver;
    public ScreenCredits screenCredits;
    public ScreenAlmanac screenAlmanac;
    public UICamera uiCamera;
    public List<Dialogue> dialogueEndGame;

    // True while the logo plays; ScreenMainMenu.CanSkipLogo clears it first.
    public bool animating = true;

    private List<IScreen> screens = new List<IScreen>();

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Show(screenMainMenu);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && screens.Count > 0)
            screens[screens.Count - 1].Back();
    }

    public void Show(IScreen screen)
    {
        for (int i = screens.Count - 1; i >= 0; i--)
            screens[i].Hide();
        screens.Clear();

        ShowUpon(screen);
    }

    public void ShowUpon(IScreen screen)
    {
        screens.Add(screen);
        screen.Show();
    }

    public void Hide(IScreen screen)
    {
        screens.Remove(screen);
        screen.Hide();
    }
}
