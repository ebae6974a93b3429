/*
 * Runs the main menu screen. Start records where each extra button is laid out, collapses them all
 * onto the more button, then plays a logo intro: the three main buttons and the skip label start
 * out of view, and skipping unlocks once the label has risen. Show and Hide tween the logo, main
 * buttons and background mask in and out, and ScreenManager.Instance.animating blocks input while
 * they run. ButtonMore fans the extra buttons out or back in, guarded by the local animating flag.
 * The quit, new game and link buttons open a yes/no popup, passing this object and the name of a
 * method here, such as ConfirmQuit or OpenPage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ScreenMainMenu : MonoBehaviour, IScreen
{
    public UIButton buttonMore;
    public Transform[] buttonsMore;
    public UIButtonScale[] buttonsMoreButtonScale;
    /// <summary>
    /// Laid-out positions captured in Start. The extra buttons fly out to these points from the
    /// more button's position.
    /// </summary>
    private Vector2[] buttonsMoreTargetPositions;
    public GameObject logo;
    public Animator anim;
    public ParticleSystem particleWingLeft, particleWingRight;
    public Transform buttonContinueTransform,buttonOptionsTransform,buttonMoreTransform,labelSkip;
    /// <summary>
    /// Becomes true only when the skip label finishes rising. ButtonSkipLogo clears it, so a skip
    /// can run only once.
    /// </summary>
    private bool canSkipLogo;
    public UIButton buttonSkipLogo;
    public AnimationCurve buttonsAnimationCurve;
    public UISprite spriteBackgroundMask; 

    /// <summary>
    /// Stays false until Start has captured the positions, so a Show that comes earlier does not
    /// run AnimateOpen.
    /// </summary>
    private bool canAnimate;
    /// <summary>
    /// openMore says whether the extra buttons are fanned out. animating is true while that fan
    /// tween runs and blocks the menu buttons.
    /// </summary>
    public bool openMore, animating;

    /// <summary>
    /// The open tween is speed-based, so this is a speed, not a duration.
    /// </summary>
    public float animSpeed = 4;
	/// <summary>
	/// A link button sets this before showing the popup, and OpenPage reads it.
	/// </summary>
	private string pageToOpen = string.Empty;
	
    void PlayWingParticles()
    {
        particleWingLeft.Play();
        particleWingRight.Play();
    } 


    /// <summary>
    /// Moves the three main buttons down 400 and the skip label down 200, so the later tweens can
    /// raise them back. The logo is hidden for 2 seconds, and the wing particles start 1 second
    /// after it appears.
    /// </summary>
    IEnumerator PlayLogoAnimation(){

        buttonSkipLogo.isEnabled = true;
        buttonContinueTransform.SetLocalPositionY(buttonContinueTransform.localPosition.y - 400);
        buttonMoreTransform.SetLocalPositionY(buttonMoreTransform.localPosition.y - 400);
        buttonOptionsTransform.SetLocalPositionY(buttonOptionsTransform.localPosition.y - 400);
        labelSkip.SetLocalPositionY(labelSkip.localPosition.y - 200);
        logo.SetActive(false);

        yield return new WaitForSeconds(2f);
        
        logo.SetActive(true);
        Invoke("PlayWingParticles",1f);

        // The label waits 0.1 + 3 = 3.1 s, then moves for 1 s. Skipping therefore unlocks about
        // 4.1 s after the logo appears, or about 6.1 s after the coroutine starts.
        labelSkip.DOLocalMoveY(labelSkip.localPosition.y + 200 , 1).SetDelay(0.1f + 3).OnComplete(CanSkipLogo);
    }

    void CanSkipLogo()
    {
        canSkipLogo = true;

        // Releases the manager-wide flag so the Continue and Options buttons respond.
        ScreenManager.Instance.animating = false;


    }

	// Use this for initialization
	IEnumerator Start ()
    {
        buttonsMoreTargetPositions = new Vector2[buttonsMore.Length];
        // Positions are read only after the end of the first frame. Each extra button is then
        // placed on the more button at zero scale.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < buttonsMore.Length; i++)
        {
            buttonsMoreTargetPositions[i] =  buttonsMore[i].localPosition;
            buttonsMore[i].localPosition = buttonMore.transform.localPosition;
            buttonsMore[i].localScale = Vector3.zero;
        }
        canAnimate = true;
        StartCoroutine(PlayLogoAnimation());
        
	}
    
    public void Show()
    {
        // Restores normal time, since ScreenMissionFail sets timeScale to 0 when it shows.
        Time.timeScale = 1;

		// The menu music starts with a cross duration of 2, which is then set back to 0 for later
		// calls.
		SoundManager.SetCrossDuration(2);
		SoundManager.Play(MusicFiles.Instance.musicMenu,true);
		SoundManager.SetCrossDuration(0);

        this.gameObject.SetActive(true);

        if(canAnimate)
            AnimateOpen();

        
    }

    public void Hide()
    {
        // Collapses the extra buttons before hiding. ButtonMore does nothing while an animation is
        // running, so in that case they stay open.
        if(openMore)
            ButtonMore();

        AnimateHide();
    }

    public void Back()
    {
        ScreenPopup.Instance.ShowPopupYesNo(gameObject,"QuitTitle","QuitMessage","ConfirmQuit");
    }

    void EndShow()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        this.gameObject.SetActive(false);
    }

    void AnimateOpen()
    {
        // The buttons rise and grow from zero over 0.8 s, with More and Options starting 0.35 s
        // later. EndShow is attached to the Options scale tween, which ends at 1.15 s, before the
        // logo's 1.4 s move.
        ScreenManager.Instance.animating = true;
        logo.transform.DOLocalMoveY(0, 1.4f);
        buttonContinueTransform.DOLocalMoveY(buttonContinueTransform.GetLocalPositionCustomY(400).y, 0.8f).SetEase(buttonsAnimationCurve);
        buttonContinueTransform.DOScale(Vector3.one, 0.8f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve);
        buttonMoreTransform.DOLocalMoveY(buttonMoreTransform.GetLocalPositionCustomY(400).y , 0.8f).SetEase(buttonsAnimationCurve).SetDelay(0.35f);
        buttonMoreTransform.DOScale(Vector3.one, 0.8f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve).SetDelay(0.35f);
        buttonOptionsTransform.DOLocalMoveY(buttonOptionsTransform.GetLocalPositionCustomY(400).y, 0.8f).SetEase(buttonsAnimationCurve).SetDelay(0.35f);
        buttonOptionsTransform.DOScale(Vector3.one, 0.8f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve).SetDelay(0.35f).OnComplete(EndShow);
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 1, 0.4f).SetDelay(0.2f);
    }

    void AnimateHide()
    {
        ScreenManager.Instance.animating = true;
        // Each button moves down 400 from its current position. EndHide is chained to the Options
        // tween, which ends at 0.25 + 0.4 = 0.65 s.
        buttonContinueTransform.DOLocalMoveY(buttonContinueTransform.localPosition.y- 400,0.4f).SetEase(buttonsAnimationCurve);
        buttonMoreTransform.DOLocalMoveY(buttonMoreTransform.localPosition.y - 400, 0.4f).SetEase(buttonsAnimationCurve).SetDelay(0.25f);
        buttonOptionsTransform.DOLocalMoveY(buttonOptionsTransform.localPosition.y - 400, 0.4f).SetEase(buttonsAnimationCurve).SetDelay(0.25f).OnComplete(EndHide);
        logo.transform.DOLocalMoveY(600, 0.7f);
        DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0, 0.2f);
    }

    public void ButtonContinue()
    {
        // Both the manager-wide flag and the fan flag must be clear.
        if (!ScreenManager.Instance.animating && !animating)
            ScreenManager.Instance.Show(ScreenManager.Instance.screenMissionSelect);
    }

    

    public void ButtonNewGame()
    {
        ScreenPopup.Instance.ShowPopupYesNo(gameObject,"NewGameTitle","NewGameMessage","ConfirmNewGame");
    }

    private void ConfirmNewGame()
    { 
        SaveManager.Instance.NewGame();
        // The screen change can still be skipped if an animation is running when the popup is
        // confirmed.
        ButtonContinue();
    }

    public void ButtonOptions()
    {

        if (!ScreenManager.Instance.animating && !animating)
        {
            ScreenManager.Instance.screenOptions.fromMainMenu = true;
            ScreenManager.Instance.Show(ScreenManager.Instance.screenOptions);
        }

    }

    public void ButtonMore()
    {
        if (!animating && !ScreenManager.Instance.animating)
        {
            // The flag is flipped before the branch, so the branch runs the new state.
            openMore = !openMore;

            animating = true;

            if (openMore)
            {
                buttonMore.normalSprite = "more-2";

                for (int i = 0; i < buttonsMore.Length; i++)
                {
                    buttonsMore[i].DOScale(Vector3.one, 0.8f);
                    // With SetSpeedBased the duration is distance divided by speed. For example, a
                    // button 8 units from its target takes 8 / 4 = 2 s.
                    buttonsMore[i].DOLocalMove(buttonsMoreTargetPositions[i], animSpeed).SetSpeedBased();

                    // The last button gets a second, identical move tween whose completion calls
                    // EndAnimation. With an empty array EndAnimation never runs and animating
                    // stays true.
                    if (i == buttonsMore.Length - 1)
                    {
                        buttonsMore[i].DOLocalMove(buttonsMoreTargetPositions[i], animSpeed).SetSpeedBased().OnComplete(EndAnimation);
                    }
                }
            }
            else
            {
                buttonMore.normalSprite = "more";

                for (int i = 0; i < buttonsMore.Length; i++)
                {
                    buttonsMore[i].DOScale(Vector3.zero, 0.3f);
                    // Closing uses a fixed 0.3 s back to the more button's current position, not a
                    // speed.
                    buttonsMore[i].DOLocalMove(buttonMore.transform.localPosition, 0.3f);

                    if (i == buttonsMore.Length - 1)
                    {
                        buttonsMore[i].DOLocalMove(buttonMore.transform.localPosition, 0.3f).OnComplete(EndAnimation);
                    }
                }
            }

        }

    }

    void EndAnimation() 
    {
        animating = false;
    }

    public void ButtonFacebook()
    {
        pageToOpen = "http://facebook.com/FennoTix";
        
        ScreenPopup.Instance.ShowPopupYesNo(gameObject,"Advise","FacebookMessage","OpenPage"); 
    }

    public void ButtonMoreGames()
    {
        pageToOpen = "http://fennotix.com/games/";
        
        ScreenPopup.Instance.ShowPopupYesNo(gameObject, "Advise", "MoreGamesMessage", "OpenPage"); 
    }

    public void ButtonRate()
    {
        pageToOpen = SaveManager.urlGooglePlay;
        
        ScreenPopup.Instance.ShowPopupYesNo(gameObject, "Advise", "RateMessage", "OpenPage"); 
    }

    void OpenPage()
    {
        // Does nothing unless a link button set the field first. The field is never cleared, so a
        // later OpenPage opens the last chosen page again.
        if(pageToOpen != string.Empty)
            Application.OpenURL(pageToOpen);
    }

    public void ButtonQuit()
    {
        ScreenPopup.Instance.ShowPopupYesNo(gameObject, "QuitTitle", "QuitMessage", "ConfirmQuit");
    }

    private void ConfirmQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Skips the intro: it drops the skip label, plays the second logo state and raises the buttons
    /// over 1.4 s. More and Options start 0.5 s later, so EndShow runs at about 1.9 s.
    /// </summary>
    public void ButtonSkipLogo()
    {
        if (canSkipLogo)
        {
            ScreenManager.Instance.animating = true;
            canSkipLogo = false;
            // Disables the button that sent this click, so it cannot be pressed again.
            UIButton.current.isEnabled = false;

            labelSkip.DOLocalMoveY(labelSkip.localPosition.y - 200, 0.6f);
            anim.Play("LogoAnimation2");
            // The Animator is disabled 1.1 s after the second state starts.
            Invoke("DisableAnimation", 1.1f);

            buttonContinueTransform.DOLocalMoveY(buttonContinueTransform.GetLocalPositionCustomY(400).y, 1.4f).SetEase(buttonsAnimationCurve);
            buttonContinueTransform.DOScale(Vector3.one, 1.4f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve);

            buttonMoreTransform.DOLocalMoveY(buttonMoreTransform.GetLocalPositionCustomY(400).y, 1.4f).SetEase(buttonsAnimationCurve).SetDelay(0.5f);
            buttonMoreTransform.DOScale(Vector3.one, 1.4f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve).SetDelay(0.5f);

            buttonOptionsTransform.DOLocalMoveY(buttonOptionsTransform.GetLocalPositionCustomY(400).y, 1.4f).SetEase(buttonsAnimationCurve).SetDelay(0.5f);
            buttonOptionsTransform.DOScale(Vector3.one, 1.4f).ChangeStartValue(Vector3.zero).SetEase(buttonsAnimationCurve).SetDelay(0.5f).OnComplete(EndShow);
        }
    }

    void DisableAnimation()
    {
        anim.enabled = false;
    }
}
