/*
 * Drives the in-game HUD: lives, health, joystick layout, pause and the end-of-stage sequence. The
 * end of a stage runs through timed Invoke calls, from EndStageAnimation to FinishEndStage to
 * OpenScreenMissionSelect. That last step either starts the closing dialogue or loads the menu.
 * Show and ButtonPause share ScreenManager's animating flag.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenIngame : MonoBehaviour, IScreen
{
    public UILabel labelLives;
    public UISprite[] heathSprites;
    public GameObject joysticks;
    public GameObject joystickAnalog, joystickDirectional;
    public UIButton buttonUp, buttonDown;
    public GameObject content;
    public UISprite endStage;
    public GameObject endStageGameObject, endStageAnimator;
    public GameObject buttonShoot, buttonJump, joystickBox;
    public UISlider bossHealthBar;
    public GameObject bossHealthBarObjects;
    public UISprite spriteRespawn;

    public Animator anim;

    #region IScreen implementation

    public void Show()
    {
        gameObject.SetActive(true); 
        content.SetActive(true);

        // Pause presses are ignored until DisableAnimating clears the shared flag one second
        // later.
        Invoke("DisableAnimating", 1f);
    }

    void DisableAnimating()
    {
        ScreenManager.Instance.animating = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Back()
    {
        ButtonPause();
    }

    #endregion

    /// <summary>
    /// Seta os joysticks respectivamente
    /// </summary>
    public void SetJoysticks()
    {
        joystickAnalog.SetActive(CharacterManager.Instance.isAnalogJoystick);
        joystickDirectional.SetActive(!CharacterManager.Instance.isAnalogJoystick);
    }

    /// <summary>
    /// Ativa ou desativa os botões de cima e baixo
    /// </summary>
    /// <param name="enabled">Se setado como false os botões de cima e baixo ficaram transparentes.</param>
    public void SetButtonsUpAndDown(bool enabled)
    {
        // Only the directional layout has up and down buttons, so in analog mode this does
        // nothing.
        if(CharacterManager.Instance.isAnalogJoystick == false)
        {
            buttonUp.isEnabled = enabled;
            buttonDown.isEnabled = enabled;
        }
    }

    /// <summary>
    /// Atualiza a quantidade de vidas do screen ingame
    /// </summary>
    /// <param name="qty">Vidas.</param>
    public void UpdateLives(int qty)
    {
        labelLives.text = qty.ToString();
    }
    
    /// <summary>
    /// Atualiza a vida do personagem do screen ingame
    /// </summary>
    /// <param name="qty">Quantidade de vida.</param>
    public void UpdateHealth(int qty)
    {
        // Each sprite stands for two health points and is shown full, half or empty. With qty 5
        // and three sprites, 5 >= 2 and 5 >= 4 fill the first two sprites, and 5 == 5 makes the
        // third half full.
        for(int i = 0; i < heathSprites.Length; i++)
        {
            if(qty >= (i + 1) * 2)
                heathSprites[i].fillAmount = 1f;
            else if(qty == (i + 1) * 2 - 1)
                heathSprites[i].fillAmount = .5f;
            else
                heathSprites[i].fillAmount = 0f;
        }
    }

    public void ButtonPause()
    {
        if(!ScreenManager.Instance.animating)
        {
            // A time scale of zero freezes scaled gameplay time while the pause screen shows.
            Time.timeScale = 0f;
            ScreenManager.Instance.Show(ScreenManager.Instance.screenPause);
        }
    }

    public void EndStageAnimation()
    {
        content.SetActive(false);
        endStageAnimator.SetActive(true);
        endStage.alpha = 1f;

        // FinishEndStage runs six seconds after the end-stage art appears.
        Invoke("FinishEndStage", 6f);

        SoundManager.StopMusic();

        SoundManager.PlaySFX("mission-complete", false, 0.3f, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1);
    }

    void AnimateMissionComplete()
    {
        endStageAnimator.SetActive(true);
    }

    public void FinishEndStage()
    {
        // Fades the end-stage sprite out over one second, then opens the next screen half a second
        // after the fade ends.
        DOTween.ToAlpha(() => endStage.color, x => endStage.color = x, 0f, 1f);

        Invoke("OpenScreenMissionSelect", 1.5f);
    }

    void OpenScreenMissionSelect()
    {
        endStageAnimator.SetActive(false);

        // After the Lung stage the end-game dialogue runs with GameOverAnimation as its follow-up
        // instead of loading the menu. After Nose the mission select screen is flagged to show its
        // rating popup.
        if(GameManager.Instance.currentStageName == "Lung")
        {
            SoundManager.PlaySFX("brain-communication", false, 0f, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1);
            ScreenManager.Instance.screenDialogue.ShowDialogue(ScreenManager.Instance.dialogueEndGame, false, null, "GameOverAnimation");
        }
        else
        {
            if (GameManager.Instance.currentStageName == "Nose")
            {
                ScreenManager.Instance.screenMissionSelect.showPopupRate = true;
            }

            ScreenLoading.Instance.Show();
            Invoke("LoadMenu", 1f);
        }
    }

    void LoadMenu()
    {
        CharacterManager.Instance.GoToMenu();

        Application.LoadLevel("Menu");
    }

    void OnLevelWasLoaded(int level)
    {
        // When the scene at build index 1 loads, mission select is shown, the character is hidden
        // and the loading screen is removed.
        if(level == 1)
        {
            ScreenManager.Instance.Show(ScreenManager.Instance.screenMissionSelect);
            
            CharacterManager.Instance.gameObject.SetActive(false);

            ScreenLoading.Instance.Hide();
        }
    }

    public void DisableJoystickBox()
    {
        joystickBox.SetActive(false);
    }

    public void EnableBossHealthBar()
    {
        bossHealthBarObjects.SetActive(true);
        bossHealthBar.value = 1f;
    }
}
