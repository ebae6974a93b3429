/*
 * Credits screen that slides its content and back button in and out with DOTween, and cross-fades
 * between page sprites. Every tween uses SetUpdate(true), so it still runs when time scale is
 * zero. Start waits a frame, parks the content off-screen, shifts the back button and deactivates
 * the screen. Until then canAnimate stays false, so Show skips the slide-in. Hide slides
 * everything out, and EndHide deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ScreenCredits : MonoBehaviour, IScreen {

	#region objects


	public Transform content;
	public Transform buttonBack;
	private bool canAnimate;

	public UIButton buttonNextPage;
    public UIButton buttonPreviousPage;
    public UISprite[] pagesSprites;
    private int currentPage;

	#endregion objects
	#region methods

	public void Show()
	{
		this.gameObject.SetActive(true);

		// Hides the page left showing from the last visit before the screen resets to page 0.
		this.pagesSprites[currentPage].alpha = 0f;

		this.buttonNextPage.isEnabled = true;
        this.buttonPreviousPage.isEnabled = false;

		this.currentPage = 0;
        this.pagesSprites[0].alpha = 1f;

		AnimateOpen();
	}

	public void Hide()
	{
		AnimateHide();
	}
    private void EndShow()
    {
        ScreenManager.Instance.animating = false;
    }

    private void EndHide()
    {
        this.gameObject.SetActive(false);
    }

	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();

		canAnimate = true;
        content.SetLocalPositionX(1300f);
        // This shift is undone by AnimateOpen's +300 and repeated by AnimateHide's -300, so the
        // button always returns to the same place.
        buttonBack.SetLocalPositionX(buttonBack.localPosition.x-300f);
		this.gameObject.SetActive(false);
	}

	private void AnimateOpen()
	{
		if(canAnimate)
		{
			ScreenManager.Instance.animating = true;
            content.DOLocalMoveX(0f,0.8f).SetUpdate(true);
            buttonBack.DOLocalMoveX(buttonBack.localPosition.x+300f,0.3f).SetDelay(0.6f).SetUpdate(true);
		}
	}

	private void AnimateHide()
	{
		ScreenManager.Instance.animating = true;
		// From 0 the content moves to 1300, the same off-screen spot that Start used.
		this.content.DOLocalMoveX(this.content.localPosition.x + 1300f, 0.4f).SetDelay(0.15f).OnComplete(this.EndHide).SetUpdate(true);
        this.buttonBack.DOLocalMoveX(this.buttonBack.localPosition.x - 300f, 0.15f).SetUpdate(true);
	}
	
	public void Back()
	{
		ButtonBack();
	}

    public void ButtonNextPage()
    {
        SetPage(currentPage+1);
    }

    public void ButtonPreviousPage()
    {
        SetPage(currentPage-1);
    }

    private void SetPage(int page)
    {
        // The old index is captured locally, so the fade-out still targets the previous page after
        // currentPage changes. The fade-in starts after 0.1 seconds, once the fade-out has
        // finished.
        var lastPage = this.currentPage;

        DOTween.ToAlpha(() => this.pagesSprites[lastPage].color, x => this.pagesSprites[lastPage].color = x, 0f, 0.1f).SetUpdate(true);

        this.currentPage = page;

        DOTween.ToAlpha(() => this.pagesSprites[this.currentPage].color, x => this.pagesSprites[this.currentPage].color = x, 1f, 0.1f).SetUpdate(true).SetDelay(0.1f);

        // Disabling the buttons at either end keeps the index in range. With three sprites, page 2
        // turns off Next and page 0 turns off Previous.
        if (this.currentPage == this.pagesSprites.Length-1)
        {
            this.buttonNextPage.isEnabled = false;
        }
        else
        {
            this.buttonNextPage.isEnabled = true;
        }

        if (this.currentPage == 0)
        {
            this.buttonPreviousPage.isEnabled = false;
        }
        else
        {
            this.buttonPreviousPage.isEnabled = true;
        }
    }

    public void ButtonBack()
    {
        ScreenManager.Instance.Show(ScreenManager.Instance.screenOptions);
    }

    public void ButtonMiderel()
    {
        Application.OpenURL("http://channel.example/partner");
    }
	#endregion

}
