/*
 * Shows the mission-failed overlay over a paused game: Show sets timeScale to 0, so every tween
 * uses SetUpdate(true) to run on unscaled time. Start hides the sprites and buttons and then
 * deactivates the object. AnimateOpen fades and scales them in, and turns the button scale
 * components back on only when it finishes. Restart and Menu restore time, show the loading screen
 * and load a scene a second later. OnLevelWasLoaded then picks the next screen by scene index.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ScreenMissionFail : MonoBehaviour, IScreen
{
    public Transform[] buttonsTransform;
    /// <summary>
    /// Matched to buttonsTransform by index, so it must be at least as long.
    /// </summary>
    public UIButtonScale[] buttonsUIButtonScale;
    public UISprite spriteText, spriteBg, spriteBackgroundMask;
    private bool canAnimate;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        
        spriteBackgroundMask.alpha = 0;
        spriteBg.alpha = 0;
        spriteText.alpha = 0;
        for (int i = 0; i < buttonsTransform.Length; i++)
        {
            buttonsTransform[i].localScale = Vector3.zero;
            // Kept off while tweens drive the button scale. EndShow turns them back on.
            buttonsUIButtonScale[i].enabled = false;
        }
        
        canAnimate = true;
        this.gameObject.SetActive(false);
    }
    
    public void Show()
    {
        Time.timeScale = 0;

        this.gameObject.SetActive(true);
        
        if(canAnimate)
            AnimateOpen();
    }

    public void Back()
    {
        ButtonMenu();
    }

    public void Hide()
    {
        AnimateHide();
    }

    void EndHide()
    {
        this.gameObject.SetActive(false);
    }


    void EndShow()
    {
        for (int i = 0; i < buttonsTransform.Length; i++)
        {
            buttonsUIButtonScale[i].enabled = true;
        }

        ScreenManager.Instance.animating = false;
    }

    void AnimateOpen()
    {
        ScreenManager.Instance.animating = true;

        for (int i = 0; i < buttonsTransform.Length;i++ )
        {
            // Buttons grow in a stagger of 0.05 s per index, for example 0.1 s for the third
            // button.
            buttonsTransform[i].DOScale(Vector3.one,0.5f).SetDelay(i * 0.05f).SetUpdate(true);
        }

        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 1, 0.4f).SetDelay(0.2f).SetUpdate(true);
        DOTween.ToAlpha(() => spriteText.color, x => spriteText.color = x, 1, 0.5f).SetDelay(0.3f).SetUpdate(true);
        // The background fades only to half alpha. At 0.3 + 0.5 = 0.8 s it is the last tween to
        // end, so it calls EndShow.
        DOTween.ToAlpha(() => spriteBg.color , x => spriteBg.color = x  , 0.5f, 0.5f).SetDelay(0.3f).SetUpdate(true).OnComplete(EndShow);
        
  
    }

    void AnimateHide()
    {
        for (int i = 0; i < buttonsTransform.Length; i++)
        {
            buttonsUIButtonScale[i].enabled = false;
        }

        ScreenManager.Instance.animating = true;

        // The loop runs in reverse, but the delay still grows with the index, so higher-index
        // buttons still shrink last.
        for (int i = buttonsTransform.Length - 1; i >= 0; i--)
        {
            buttonsTransform[i].DOScale(Vector3.zero, 0.25f).SetDelay(i * 0.025f).SetUpdate(true);
        }

        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0, 0.2f).SetUpdate(true);
        DOTween.ToAlpha(() => spriteText.color, x => spriteText.color = x, 0, 0.25f).SetDelay(0.15f).SetUpdate(true);
        // Ends at 0.15 + 0.25 = 0.4 s and deactivates the object.
        DOTween.ToAlpha(() => spriteBg.color , x => spriteBg.color = x  , 0, 0.25f).SetDelay(0.15f).SetUpdate(true).OnComplete(EndHide);
    }



    public void ButtonRestart()
    {
        if (!ScreenManager.Instance.animating)
        {
            // timeScale must be restored before Invoke, which counts scaled time and would never
            // fire at 0.
            Time.timeScale = 1;

            ScreenLoading.Instance.Show();
            Invoke("RestartMission", 1);
        }
    }

    public void ButtonMenu()
    {
        if (!ScreenManager.Instance.animating)
        {
            Time.timeScale = 1;

            ScreenLoading.Instance.Show();
            Invoke("LoadMenu",1);
        }
    }

    void LoadMenu()
    {
        CharacterManager.Instance.GoToMenu();
        Application.LoadLevel("Menu");
    }
    
    void RestartMission()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    void OnLevelWasLoaded(int level)
    {
        // Scene index 1 leads to the main menu. Any other index resets the character and shows the
        // in-game screen.
        if (level == 1)
        {
            ScreenManager.Instance.Hide(this);
            ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
        }
        else
        {
            CharacterManager.Instance.SetCharacter();
            ScreenManager.Instance.Hide(this);
            ScreenManager.Instance.Show(ScreenManager.Instance.screenIngame);
        }
        // The loading screen hides itself one second after the swap.
        ScreenLoading.Instance.Invoke("Hide", 1);
    }
}
