/*
 * On Awake, shows the localized text for DiseaseName+index, for example DiseaseName3, and disables
 * the button.
 */
using UnityEngine;

public class DiseaseItem : MonoBehaviour 
{
    public int index;

    public UISprite spriteImage;
    public UILabel diseaseName;
    
    public UIButton button;

	void Awake () 
    {
        diseaseName.text = Localization.Get("DiseaseName"+index);
        button.isEnabled = false;
	}
}
