/*
 * Helpers for transforms: turning one in the 2D plane so a chosen side points at a target, and
 * setting or offsetting a single position axis while keeping the others.
 */
using UnityEngine;

public static class Extensions
{
	/// <summary>
	/// Names the side of the transform that should face the target.
	/// </summary>
	public enum FacingDirection
	{
		RIGHT,
		LEFT,
		DOWN
	}

	// Z angle that points the given side of the transform at target.
	static float FacingAngle(Transform transform, Vector3 target, FacingDirection facing)
	{
		Vector3 dir = target - transform.position;
		// Atan2 gives the direction's angle from +x. RIGHT keeps it, LEFT adds 180 and DOWN adds
		// 90, so a target straight above gives 180 for DOWN, turning the bottom upward.
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		if(facing == FacingDirection.LEFT)
			angle += 180;
		else if(facing == FacingDirection.DOWN)
			angle += 90;
		return angle;
	}

	public static void FaceObject(this Transform transform, Vector3 target, FacingDirection facing = FacingDirection.DOWN)
	{
		// Replaces the whole rotation, so any x and y tilt is cleared.
		transform.rotation = Quaternion.Euler(0, 0, FacingAngle(transform, target, facing));
	}

	public static void FaceObjectSmooth(this Transform transform, Vector3 target, FacingDirection facing, float smooth)
	{
		Vector3 angles = transform.localEulerAngles;
		// LerpAngle handles the wrap at 360. It moves smooth * deltaTime of the remaining turn,
		// for example 5 × 0.02 = 0.1 per frame.
		angles.z = Mathf.LerpAngle(angles.z, FacingAngle(transform, target, facing), smooth * Time.deltaTime);
		transform.localEulerAngles = angles;
	}

	public static void SetPositionX(this Transform transform, float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	public static void SetPositionY(this Transform transform, float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	public static void SetLocalPositionX(this Transform transform, float x)
	{
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
	}

	public static void SetLocalPositionXY(this Transform transform, Transform other)
	{
		// Local values are copied as they are, so the world positions match only when both
		// transforms share a parent.
		transform.localPosition = new Vector3(other.localPosition.x, other.localPosition.y, transform.localPosition.z);
	}

	/// <summary>
	/// Returns the world position offset on x and does not move the transform.
	/// </summary>
	public static Vector3 GetPositionCustomX(this Transform transform, float x)
	{
		return new Vector3(transform.position.x + x, transform.position.y, transform.position.z);
	}

	public static Vector3 GetLocalPositionCustomY(this Transform transform, float y)
	{
		return new Vector3(transform.localPosition.x, transform.localPosition.y + y, transform.localPosition.z);
	}
}
