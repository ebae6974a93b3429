/*
 * Drives a nine-page disease almanac. Each page fills its labels from localization keys built from
 * the page number, and next and previous buttons step through the pages. An overlay list lets the
 * player jump straight to one disease. Slide and scale tweens run on unscaled time, and
 * ScreenManager.Instance.animating is set while they play, so the button handlers ignore input
 * until each tween's completion callback clears it. Start must run before Show for the open
 * animation to play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ScreenAlmanac : MonoBehaviour, IScreen {

    public UISprite spriteDisease;
    public UILabel labelDiseaseName;
    public UILabel labelDiseaseDescription;
    public UILabel labelCauses;
    public UILabel labelSymptoms;
    public UILabel labelTreatment;
    public UILabel labelDiscoveredDiseases;
    public GameObject diseageInfo;
    public GameObject emptyAlmanac;
    public UIButton buttonNextPage;
    public UIButton buttonPreviousPage;
    public UILabel labelPage;
    private int currentPage = 0;

    public GameObject diseasesList;
    public DiseaseItem[] diseaseItems;
    public UILabel[] labelsTitle;
    public UIScrollView scrollView;
    public UIPanel panel;

    public Transform content;
    public Transform buttonBack;
    public UISprite spriteBackgroundMask;

    /// <summary>
    /// Set by Start after its first frame; before that AnimateOpen does nothing.
    /// </summary>
    private bool canAnimate;
    
    public void Show()
    {
        GoogleAnalytics.instance.LogScreen("Almanaque");
        // Raised drag threshold while the screen is open; Hide sets it back to 1.
        ScreenManager.Instance.uiCamera.touchDragThreshold = 40f;
        // Shows currentStage minus 2, clamped to 0..9; stage 5 reads 3/9, and stage 1 reads 0/9.
        labelDiscoveredDiseases.text = string.Format("{0}/9", Mathf.Clamp(SaveManager.Instance.currentStage - 2, 0, 9));
        buttonPreviousPage.isEnabled = false;
        this.gameObject.SetActive(true);
        SetPage(1);
        AnimateOpen();
    }

    public void Hide()
    {
        ScreenManager.Instance.uiCamera.touchDragThreshold = 1f;
        AnimateHide();
    }

    public void Back()
    {
        if (diseasesList.activeSelf)
        {
            ButtonClose();
        }
        else
        {
            ButtonBack();
        }
    }

    void EndShow()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.animating= false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits a frame, then parks content 1300 units right and the back button 300 left. These are
    /// the offsets AnimateOpen slides away and AnimateHide restores. It then deactivates the screen
    /// until Show.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        canAnimate = true;
        diseasesList.transform.localScale = Vector3.zero;
        spriteBackgroundMask.alpha = 0f;
        content.SetLocalPositionX(1300f);
        buttonBack.SetLocalPositionX(buttonBack.localPosition.x - 300);

        SetPage(1);
		this.gameObject.SetActive(false);
    }

    void Disable(){
        this.gameObject.SetActive(false);
    }

    void AnimateOpen()
    {
        if (canAnimate)
        {
            ScreenManager.Instance.animating = true;
            content.DOLocalMoveX(0, 0.8f).SetUpdate(true);
            // EndShow hangs on this tween because it ends last, at 0.9 seconds against the
            // content's 0.8.
            buttonBack.DOLocalMoveX(buttonBack.localPosition.x + 300, 0.3f).SetDelay(0.6f).SetUpdate(true).OnComplete(EndShow);
        }
    }

    void AnimateHide()
    {
        ScreenManager.Instance.animating = true;
        // This tween ends last, at 0.55 seconds, so its callback deactivates the screen.
        content.DOLocalMoveX(content.localPosition.x + 1300, 0.4f).SetDelay(0.15f).SetUpdate(true).OnComplete(EndHide);
        buttonBack.DOLocalMoveX(buttonBack.localPosition.x - 300, 0.15f).SetUpdate(true);
    }

    void SetDiseaseItems()
    {
        for (int i = 0; i < diseaseItems.Length; i++)
        {
            diseaseItems[i].button.isEnabled = true;
        }
    }

    /// <summary>
    /// The page number is the key suffix, so page 3 reads DiseaseName3 and so on; only the button
    /// states below keep it within 1..9.
    /// </summary>
    void SetPage(int diseaseIndex)
    {
		currentPage = diseaseIndex;
        labelPage.text = string.Format("{0}/9", currentPage);
        labelDiseaseName.text = Localization.Get("DiseaseName" + diseaseIndex);
        labelDiseaseDescription.text = Localization.Get("DiseaseDescription" + diseaseIndex);
        labelCauses.text = Localization.Get("DiseaseCauses" + diseaseIndex);
        labelSymptoms.text = Localization.Get("DiseaseSymptoms" + diseaseIndex);
        labelTreatment.text = Localization.Get("DiseaseTreatment" + diseaseIndex);

        if (currentPage >= 9)
        {
            buttonNextPage.isEnabled = false;   
        }else{
            buttonNextPage.isEnabled = true; 
        }

        if (currentPage == 1)
        {
            buttonPreviousPage.isEnabled = false;  
        }else{
            buttonPreviousPage.isEnabled = true; 
        }
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// Waits for the end of frame so labels carry their new text before colliders are resized,
    /// title anchors refreshed and the scroll view reset.
    /// </summary>
    IEnumerator Refresh()
    {
        yield return new WaitForEndOfFrame();
        labelPage.ResizeCollider();
        labelDiseaseName.ResizeCollider();
        labelDiseaseDescription.ResizeCollider();
        labelCauses.ResizeCollider();
        labelSymptoms.ResizeCollider();
        labelTreatment.ResizeCollider();

        for (int i = 0; i < labelsTitle.Length; i++)
        {
            labelsTitle[i].UpdateAnchors();
            labelsTitle[i].MarkAsChanged();
            labelsTitle[i].ProcessText();
        }

        panel.Refresh();
        scrollView.ResetPosition();
    }

	public void ButtonSearch()
    {
        if (!ScreenManager.Instance.animating)
        {
            diseasesList.SetActive(true);
            // Fades the background mask in and scales the list up over 0.4 seconds.
            DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 1f, 0.4f).SetUpdate(true);
            diseasesList.transform.DOScale(Vector3.one, 0.4f).SetUpdate(true);
            SetDiseaseItems();
        }
    }

    public void ButtonSelectDisease()
    {
        this.ButtonClose();
        // UIButton.current is the button whose click is being handled. Its DiseaseItem index
        // becomes the page, and the page changes even if ButtonClose ignored the click.
        this.SetPage(UIButton.current.GetComponent<DiseaseItem>().index);
    }

    public void ButtonClose()
    {
        if (!ScreenManager.Instance.animating)
        {
            ScreenManager.Instance.animating = true;
            DOTween.ToAlpha(() => spriteBackgroundMask.color, x => spriteBackgroundMask.color = x, 0f, 0.2f).SetUpdate(true);
            diseasesList.transform.DOScale(Vector3.zero, 0.2f).SetUpdate(true).OnComplete(EndHideDiseases);
        }
	}

    /// <summary>
    /// Completion of ButtonClose's scale-down: clears the animating flag and hides the list.
    /// </summary>
    void EndHideDiseases()
    {
        ScreenManager.Instance.animating= false;
        diseasesList.SetActive(false);
    }

    public void ButtonNextPage()
    {
        print("NEXT PAGE");
        SetPage(currentPage + 1);
    }

    public void ButtonPreviousPage()
    {
        print("PREVIOUS PAGE");
        SetPage(currentPage - 1);
    }

    public void ButtonBack()
    {
        if (!ScreenManager.Instance.animating)
        {
            ScreenManager.Instance.Hide(this);
        }
    }
}
