/*
 * Shows gameObjectToEnable when a collider whose name starts with E enters, and hides it when one
 * starting with D exits. While it is shown, this object is parented to transformParent if that was
 * set at setup.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour 
{
    public GameObject gameObjectToEnable;
    public Transform transformParent;
    
    private Transform cachedTransform;
    
    private bool parentNull;
    
    private bool started;

	void Start () 
    {
        ForceStart();
	}

    /// <summary>
    /// Runs only once, through started, whether Start or an earlier trigger calls it first.
    /// </summary>
    void ForceStart()
    {
        if (!started) 
        {
            if(transformParent == null) parentNull = true;
            
            cachedTransform = transform;
            // Detached at setup; it gets a parent only while shown.
            cachedTransform.parent = null;
            
            gameObjectToEnable.SetActive(false);
            
            started = true;
        }
    }

    void OnTriggerEnter2D(Collider2D col) 
    {
        if (col.name[0] == 'E') 
        {
            ForceStart();
            if (!parentNull) cachedTransform.parent = transformParent;
            gameObjectToEnable.SetActive(true);
		}
    }
    
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.name[0] == 'D') 
        {
            if (!parentNull) cachedTransform.parent = null;
            gameObjectToEnable.SetActive(false);
        }
	}
}
