/*
 * The player character, kept across level loads. Awake caches its transform, body, health and
 * controller and publishes itself as Instance. Screens and enemies drive it from outside:
 * SetCharacter brings it back active with full health and refreshes the in-game health display,
 * GoToMenu stops and hides it, and the ricochet methods push its body away.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

/// <summary>
/// The player, kept across levels.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	public enum PlayerLayer
	{
		/// <summary>
		/// Enemies and shots compare a collider's layer against 14 to tell the player apart.
		/// </summary>
		CHARACTER = 14
	}

	public static CharacterManager Instance;

	public Transform cachedTransform;
	public Health2D health2D;
	public RaycastCharacterController controller;
	public BoneAnimation boneAnimation;
	public Vector3 lastShotCollisionPosition;
	public bool alreadyTalkedWithNpc;
	public bool isAnalogJoystick;
	public bool paused;

	public Vector2 ricochetePower = new Vector2(6f, 4f);
	public float ricocheteBackTime = 0.3f;

	private Rigidbody2D cachedRigidbody2D;

	void Awake()
	{
		Instance = this;
		cachedTransform = transform;
		// Every velocity method uses this cached body, so Awake has to run before them.
		cachedRigidbody2D = rigidbody2D;
		health2D = GetComponent<Health2D>();
		controller = GetComponent<RaycastCharacterController>();
		DontDestroyOnLoad(gameObject);
	}

	public void Talk()
	{
		boneAnimation.CrossFade("Talk");
	}

	public void PlayIdle()
	{
		boneAnimation.CrossFade("Idle");
	}

	public void EndTalking()
	{
		PlayIdle();
	}

	public void PauseCharacter()
	{
		paused = true;
		cachedRigidbody2D.velocity = Vector2.zero;
	}

	public void Ricochete(int direction)
	{
		// For example, direction -1 gives velocity (-6, 4) with the default power.
		cachedRigidbody2D.velocity = new Vector2(direction * ricochetePower.x, ricochetePower.y);
	}

	/// <summary>
	/// A coroutine: callers must start it. For 0.3 seconds it holds the sideways push each frame
	/// while leaving vertical speed to the body.
	/// </summary>
	public IEnumerator RicocheteBackBoss(int direction)
	{
		float time = 0;
		while(time < ricocheteBackTime)
		{
			cachedRigidbody2D.velocity = new Vector2(direction * ricochetePower.x, cachedRigidbody2D.velocity.y);
			time += Time.deltaTime;
			yield return null;
		}
	}

	public void GoToMenu()
	{
		paused = false;
		cachedRigidbody2D.velocity = Vector2.zero;
		// Health is refilled before the object is deactivated, so the next SetCharacter starts
		// full.
		health2D.FillHealth();
		gameObject.SetActive(false);
	}

	public void SetCharacter()
	{
		gameObject.SetActive(true);
		paused = false;
		cachedRigidbody2D.velocity = Vector2.zero;
		health2D.FillHealth();
		ScreenManager.Instance.screenIngame.UpdateHealth(health2D.currentHealth);
		ScreenManager.Instance.screenIngame.SetJoysticks();
	}
}
