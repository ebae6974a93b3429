/*
 * Runs a list of NPC dialogue lines in a sliding panel and types each localized line out one
 * character at a time. ShowDialogue stores the list and options, fills in the first speaker and
 * schedules NextDialogue. NextDialogue loads the current entry, sets the speakers' animations and
 * starts the AddCharacters coroutine. Presses on the panel's collider arrive through OnPress,
 * which completes the line being typed, advances to the next entry or closes the panel. The
 * addingCharacters, preparingToAddCharacters and completeDialogue flags tie the coroutine to these
 * presses, and dialogueIndex advances only when a line finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ScreenDialogue : MonoBehaviour, IScreen
{
    private string[] texts;
    private string text;
    public UILabel labelNpcName, labelText;
    public UISprite spriteNpc;
    public bool open;
    private bool canClose, displayed;
    private float autoClose;
    private Npc currentNpc;
    private string methodAfterTalk;
    private List<Dialogue> dialogues;
    private int dialogueIndex;

    private float speed = 0.03f;
    private float speedMultiplier;
    private float speedMultiplierValue = 14f;
    private float speedMultiplierValueAcelerated;
    public BoxCollider cachedBoxCollider;

    /// <summary>
    /// Waits until the end of the first frame before deactivating the panel, so it stays hidden
    /// until Show runs.
    /// </summary>
    IEnumerator Start()
    {
        speedMultiplier = speedMultiplierValue;

        yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
    }

    public void Show()
    {
        transform.SetLocalPositionY(270f);
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0f, 0.6f);
        open = true;
    }

    /// <summary>
    /// Typing is stopped before the 0.3 second slide back up, and EndHide deactivates the object
    /// only when the tween completes.
    /// </summary>
    public void Hide()
    {
        open = false;
        StopCoroutine("AddCharacters");
        addingCharacters = false;

        transform.DOLocalMoveY(270f, 0.3f).OnComplete(EndHide);
    }

    void EndHide()
    {
        gameObject.SetActive(false);
    }

    public void Back()
    {
    }

    /// <summary>
    /// Shows the dialogue.
    /// </summary>
    /// <param name="methodAfterTalk">Method after talk.</param>
    public void ShowDialogue(List<Dialogue> dialogues, bool displayed = false, Npc currentNpc = null, string methodAfterTalk = "",
                             bool dontDisableControls = false, float autoClose = 0, bool smallCollider = false)
    {
        // Displayed dialogues and smallCollider get a 380-high press area, and all others get a
        // 4000-high box.
        if (smallCollider || displayed)
            cachedBoxCollider.size = new Vector3(1300f, 380f, 1f);
        else
            cachedBoxCollider.size = new Vector3(1300f, 4000f, 1f);

        cachedBoxCollider.enabled = true;

        this.methodAfterTalk = methodAfterTalk;
        dialogueIndex = 0;
        // A displayed dialogue starts closable, but ButtonCloseDialogue never closes one on a
        // press, so presses can only advance it.
        canClose = displayed;
        open = true;
        this.dialogues = dialogues;
        this.currentNpc = currentNpc;
        this.displayed = displayed;
        this.autoClose = autoClose;

        if(!displayed && !dontDisableControls)
        {
            ScreenManager.Instance.screenIngame.joysticks.SetActive(false);
            CharacterManager.Instance.PauseCharacter();
        }

        ScreenManager.Instance.ShowUpon(this);

        // The first entry is loaded here, because NextDialogue reloads fields only for later
        // indices, so dialogues needs at least one entry.
        labelText.text = string.Empty;

        labelNpcName.text = Localization.Get(dialogues[dialogueIndex].spriteName + "-name");

        spriteNpc.spriteName = dialogues[dialogueIndex].spriteName;

        text = Localization.Get(dialogues[dialogueIndex].dialogueKey);

        // Clearing a running line lets a new dialogue replace it, since NextDialogue does nothing
        // while addingCharacters is true.
        StopCoroutine("AddCharacters");
        CancelInvoke("NextDialogue");
        // An earlier dialogue's pending auto close must not close this one.
        CancelInvoke("CloseDialogue");
        addingCharacters = false;
        Invoke("NextDialogue", 0.5f);
    }

    /// <summary>
    /// Does nothing while a line is typing or once every entry has been shown. An NPC talks only
    /// when its npcName matches the entry's spriteName.
    /// </summary>
    void NextDialogue()
    {
        if(!addingCharacters && dialogues.Count > dialogueIndex)
        {
            if(dialogueIndex != 0)
            {
                labelText.text = string.Empty;
                labelNpcName.text = Localization.Get(dialogues[dialogueIndex].spriteName + "-name");
                
                spriteNpc.spriteName = dialogues[dialogueIndex].spriteName;
                
                text = Localization.Get(dialogues[dialogueIndex].dialogueKey);
            }

            if(dialogues[dialogueIndex].spriteName == "main-character")
            {
                CharacterManager.Instance.Talk();
            }
            else
            {
                CharacterManager.Instance.PlayIdle();
            }

            if(currentNpc != null)
            {
                if(dialogues[dialogueIndex].spriteName != "main-character" && currentNpc.npcName == dialogues[dialogueIndex].spriteName)
                {
                    currentNpc.boneAnimation.CrossFade("Talking");
                }
                else
                {
                    currentNpc.boneAnimation.CrossFade("Idle");
                }
            }

            if(gameObject.activeSelf)
                StartCoroutine("AddCharacters");
        }
    }

    bool addingCharacters;
    int i;
    bool completeDialogue;
    bool preparingToAddCharacters;
    bool endOfTalk;
    /// <summary>
    /// The preparing flag covers the one-frame wait, so a press in that frame neither advances nor
    /// skips. Each character waits 0.03 / 14, about 0.002 seconds.
    /// </summary>
    IEnumerator AddCharacters()
    {
        preparingToAddCharacters = true;
        addingCharacters = true;

        yield return new WaitForEndOfFrame();

        preparingToAddCharacters = false;

        i = 0;
        while(i < text.Length)
        {
            if(completeDialogue)
            {
                break;
            }

            string currentChar = text[i].ToString();

            bool skipDelay = false;
            // A percent sign marks the next character to be shown literally and moves the index
            // past it. A trailing percent sign is shown as it is.
            if(currentChar == "%" && i + 1 < text.Length)
            {
                currentChar = text[i + 1].ToString();
                skipDelay = true;
                i++;
            }

            labelText.text += currentChar;

            // The last character ends the line at once, with no delay after it, so a tap then counts
            // as a close or advance of the next line, not a skip.
            if(i == text.Length - 1)
            {
                addingCharacters = false;
                break;
            }

            yield return new WaitForSeconds(speed / speedMultiplier);

            i++;
        }

        // Reset so a skip does not carry into the next line. The index advances whether the line
        // was typed out or skipped.
        completeDialogue = false;

        dialogueIndex++;

        addingCharacters = false;
        // After the last entry the dialogue becomes closable, both follow-up messages go to
        // GameManager, and an auto close is scheduled when autoClose is positive.
        if(dialogues.Count <= dialogueIndex)
        {
            if(!canClose)
                canClose = true;

            if(currentNpc != null)
            {
                if (!displayed && currentNpc.methodAfterTalk != string.Empty)
                {
                    GameManager.Instance.SendMessage(currentNpc.methodAfterTalk);
                }

                currentNpc.boneAnimation.CrossFade("Idle");
            }

            CharacterManager.Instance.EndTalking();

            if (methodAfterTalk != string.Empty)
            {
                GameManager.Instance.SendMessage(methodAfterTalk);
            }

            CharacterManager.Instance.paused = false;

            if (autoClose > 0)
            {
                Invoke("CloseDialogue", autoClose);
            }
        }
    }

    /// <summary>
    /// ButtonCloseDialogue runs first and finds nothing to do while a line is typing, so the branch
    /// below fills in the whole line. Once the line is typed, the same press advances the dialogue
    /// or closes it.
    /// </summary>
    void OnPress(bool isDown)
    {
        if(isDown)
        {
            if(!preparingToAddCharacters)
                ButtonCloseDialogue();

            if(addingCharacters && !preparingToAddCharacters)
            {
                completeDialogue = true;
                labelText.text = text;
            }
        }
    }

    /// <summary>
    /// Dialogues that are not displayed close once the last line has been typed. Otherwise a press
    /// starts the next entry only when no line is typing and entries remain.
    /// </summary>
    void ButtonCloseDialogue()
    {
        if(open)
        {
            if(canClose && !displayed)
            {
                CloseDialogue();
            }
            else if(!addingCharacters && dialogues.Count > dialogueIndex)
            {
                addingCharacters = false; 
                StopCoroutine("AddCharacters");
                NextDialogue();
            }
        }
    }

    /// <summary>
    /// Restores the joysticks and unpauses the character even when ShowDialogue left them
    /// untouched.
    /// </summary>
    public void CloseDialogue()
    {
        if(open)
        {
            cachedBoxCollider.enabled = false;

            CancelInvoke("NextDialogue");
            StopCoroutine("AddCharacters");
            addingCharacters = false;

            CharacterManager.Instance.EndTalking();

            if(currentNpc != null)
            {
                currentNpc.boneAnimation.CrossFade("Idle");
            }
            // Half a second later, IdleNpc moves an NPC that is still playing Talking back to
            // Idle.
            Invoke("IdleNpc", 0.5f);

            ScreenManager.Instance.Hide(this);
            ScreenManager.Instance.screenIngame.joysticks.SetActive(true);
            CharacterManager.Instance.paused = false;

            // In the Pancreas scene, closing a dialogue whose follow-up is ReceiveAmmo also starts
            // the wave.
            if(Application.loadedLevelName == "Pancreas")
            {
                if(methodAfterTalk == "ReceiveAmmo")
                {
                    PancreasWave.Instance.StartWave();
                }
            }
        }
    }

    void IdleNpc()
    {
        if(currentNpc != null && currentNpc.boneAnimation.IsPlaying("Talking"))
            currentNpc.boneAnimation.CrossFade("Idle");
    }
}
