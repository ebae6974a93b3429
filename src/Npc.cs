/*
 * Plays this character's idle animation and, when something enters its trigger, opens the dialogue
 * screen. The screen gets the first dialogue set, or the alternate set once this character has
 * already been shown.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;

public class Npc : MonoBehaviour {

	#region objects
	public string npcName;
    
	public bool displayed;

    public BoneAnimation boneAnimation;

    public string methodAfterTalk;

	[SerializeField()]
	public List<Dialogue> dialogues;

    public List<Dialogue> otherDialogues;

	#endregion

	#region methods

    void Start()
    {
        this.boneAnimation.Play("Idle");
        // Seeded from the character manager, so the alternate dialogues can be used on the first
        // contact.
        this.displayed = CharacterManager.Instance.alreadyTalkedWithNpc;
    }

	void OnTriggerEnter2D(Collider2D other) {
		
		if(!ScreenManager.Instance.screenDialogue.open)
        {
            List<Dialogue> tempList = dialogues;
            // The alternate list is used only when it is non-empty and a dialogue has already been
            // shown; otherwise the first list repeats.
            if (otherDialogues.Count > 0 && displayed)
            {
                tempList = otherDialogues;
            }
			ScreenManager.Instance.screenDialogue.ShowDialogue(tempList,displayed,this);
			this.displayed = true;
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		ScreenManager.Instance.screenDialogue.CloseDialogue();
	}

	#endregion
}
