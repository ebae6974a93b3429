// Plain stand-in for the platform character controller: grounded when within lookAhead above the scene's ground.
using UnityEngine;

public class RaycastCharacterController : MonoBehaviour
{
	public float groundedLookAhead = 0.25f;
	public float groundY;

	public bool IsGrounded(float lookAhead) { return transform.position.y <= groundY + lookAhead; }
}
