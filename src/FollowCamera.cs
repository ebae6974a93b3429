/*
 * Once per frame, calls SetLocalPositionXY on this object's transform with
 * CameraController.Instance's cachedTransform.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    private Transform cachedTransform;

    private void Awake()
    {
        // Cached once here so that every Update call reuses it.
        cachedTransform = transform;
    }

    private void Update()
    {
        cachedTransform.SetLocalPositionXY(CameraController.Instance.cachedTransform);
    }
}
