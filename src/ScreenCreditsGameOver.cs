/*
 * End-of-game credits. Four seconds after Show, the background fades in over two seconds. The
 * screen then turns off the smoke particles, the character and the "All Objects" scene object, and
 * starts the credits music. Each page fades out over transitionTime while the next fades in after
 * the same delay, then stays up for waitTime. After the last page, a loading screen is shown, the
 * Menu scene loads one second later, and on level 1 this screen hands over to the main menu.
 */
using DG.Tweening;
using UnityEngine;

public class ScreenCreditsGameOver : MonoBehaviour, IScreen {

	#region objects


	public Transform content;
	private bool canAnimate;

    public UISprite[] pagesSprites;
    public UISprite backgroundSprites;
    private int currentPage;

	#endregion objects

    private float transitionTime = 1.8f;
    private float waitTime = 7f;

    #region methods

    public void Show()
	{
        // Starting at 1 makes the first SetPage(0) fade page 1 out and page 0 in.
        this.currentPage = 1;
		this.gameObject.SetActive(true);
		
		AnimateOpen();
	}

	public void Hide()
	{
        this.backgroundSprites.alpha = 0f;
        // Only the background and the last page are left visible at the end of the sequence, so
        // only those are cleared.
        this.pagesSprites[this.pagesSprites.Length-1].alpha = 0f;
		this.gameObject.SetActive(false);
	}
    private void EndShow()
    {
        ScreenManager.Instance.animating = false;
    }

    private void EndHide()
    {
        this.gameObject.SetActive(false);
    }

    private void AnimateOpen()
	{
        DOTween.ToAlpha(() => backgroundSprites.color, x => backgroundSprites.color = x, 1, 2).OnComplete(this.StartCredits).SetDelay(4f);

	}

	private void AnimateHide()
	{
		ScreenManager.Instance.animating = true;
	}
	
	public void Back()
	{

	}

    private void StartCredits()
    {
        GameManager.Instance.particlesSmokeLung.SetActive(false);
        CharacterManager.Instance.gameObject.SetActive(false);
        GameObject.Find("All Objects").SetActive(false);
        SoundManager.SetCrossDuration(3f);
        SoundManager.Play(MusicFiles.Instance.musicCredits);
        this.SetPage(0);
    }

    private void SetPage(int page)
    {
        var lastPage = this.currentPage;

        DOTween.ToAlpha(() => this.pagesSprites[lastPage].color, x => this.pagesSprites[lastPage].color = x, 0f, this.transitionTime);

        this.currentPage = page;

        // Each page takes 1.8 seconds of fade-out, 1.8 seconds of fade-in and then 7 seconds of
        // hold, so a new page comes every 10.6 seconds.
        DOTween.ToAlpha(() => this.pagesSprites[this.currentPage].color, x => this.pagesSprites[this.currentPage].color = x, 1f, this.transitionTime).SetDelay(this.transitionTime).OnComplete(this.WaitForNext);


    }

    private void WaitForNext()
    {
        this.Invoke("NextPage",this.waitTime);
    }

    private void NextPage()
    {
        // With four sprites, pages 0 to 3 are shown, and reaching index 3 leads to the loading
        // path.
        if (currentPage < this.pagesSprites.Length - 1)
        {
            this.SetPage(this.currentPage + 1);
        }
        else
        {
            ScreenLoading.Instance.Show();
            // The one-second delay lets the loading screen appear before the scene load begins.
            this.Invoke("LoadMenu", 1);
        }
    }

    private void LoadMenu()
    {
        CharacterManager.Instance.GoToMenu();
        Application.LoadLevel("Menu");
    }

    private void OnLevelWasLoaded(int level)
    {
        print("ON LEVE LOAD");
        // Only build index 1 triggers the handover to the main menu.
        if (level == 1)
        {
            ScreenManager.Instance.Hide(this);
            ScreenManager.Instance.Show(ScreenManager.Instance.screenMainMenu);
            ScreenLoading.Instance.Hide();
        }
    }
    #endregion

}
