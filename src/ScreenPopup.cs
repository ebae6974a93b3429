/*
 * A single shared popup. ShowPopupYesNo stores the target and method name, fills both labels from
 * localization keys and shows the content; a second call before an answer replaces the stored
 * pair. Only Yes sends the message, and either button hides the popup.
 */
using UnityEngine;

/// <summary>
/// Yes/no popup; Yes sends methodOnYes to the target by name.
/// </summary>
public class ScreenPopup : MonoBehaviour
{
    public static ScreenPopup Instance;
    public GameObject content;
    public UILabel labelTitle, labelMessage;
    private GameObject target;
    private string methodOnYes;

    void Awake()
    {
        Instance = this;
    }

    public void ShowPopupYesNo(GameObject target, string titleKey, string messageKey, string methodOnYes)
    {
        this.target = target;
        this.methodOnYes = methodOnYes;
        labelTitle.text = Localization.Get(titleKey);
        labelMessage.text = Localization.Get(messageKey);
        content.SetActive(true);
    }

    public void ButtonYes()
    {
        target.SendMessage(methodOnYes);
        content.SetActive(false);
    }

    public void ButtonNo()
    {
        content.SetActive(false);
    }
}
