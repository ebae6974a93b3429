/*
 * Loading overlay. Show and Hide toggle only the content child, so this object stays active and
 * reachable through Instance.
 */
using UnityEngine;

public class ScreenLoading : MonoBehaviour
{
    public static ScreenLoading Instance;
    public GameObject content;

    void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        content.SetActive(true);
    }

    // Also called by name through Invoke.
    public void Hide()
    {
        content.SetActive(false);
    }
}
