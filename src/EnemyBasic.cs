/*
 * Runs a ground enemy that patrols between minX and maxX, hurts the player on contact and dies
 * after HP hits. Awake builds the animation child and turns the enemy to match its starting
 * rightward walk. FixedUpdate drives the patrol unless the enemy is stunned or dead. DealDamage
 * removes HP and flashes the mesh. It then either stuns the enemy, with StunOff later turning it
 * toward the player, or calls Kill, which turns off its colliders and destroys it after the death
 * animation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EnemyBasic : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	/// <summary>
	/// Walk sign, 1 or -1; localScale x is kept as its negative so the sprite faces the way it
	/// walks.
	/// </summary>
	private float velocity = 1;
	public float maxX;
	public float minX;
	public float speed;
	private float stunTime = 0.3f;
	public float dieAnimationTime;
	private bool hasHitPlayer;
	private bool isDead;
	private int currentHP;
	private SmoothMoves.BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;
	private bool stunned;
	public int scale = 1;
	private Transform cachedTransform;
	private Rigidbody2D cachedRigidbody2D;
	public GameObject gameObjectEnable;
	public string hitSound = "hit-1";
	public string deathSound = "monster-death-1";
	private bool started;
	
	void Awake()
	{
		cachedRigidbody2D = this.GetComponent<Rigidbody2D>();
		this.cachedTransform = this.transform;
		// The animation is placed as a child at local offset position and mirrored in x by scale.
		Transform animation = Instantiate(animationPrefab, Vector3.zero, Quaternion.identity) as Transform;
		animation.parent = cachedTransform;
		animation.localPosition = position;
		animation.localScale = new Vector3(scale, 1, 1);
		boneAnimation = animation.GetComponent<SmoothMoves.BoneAnimation>();
		cachedTransform.localScale = new Vector3(-1, 1, 1);
		this.currentHP = HP;
	}

	void OnEnable()
	{
		// Awake runs before the first OnEnable, so started skips that first call; later re-enables
		// restart the walk.
		if (!isDead && started) {
			boneAnimation.Play ("Walk");
		}

		started = true;
	}

	
	void FixedUpdate ()
	{
		if (!this.isDead && !stunned) 
		{
			this.cachedRigidbody2D.velocity = new Vector2 (this.velocity * this.speed, 0);
			// The enemy turns only when it is past a bound and still moving outward, so it does
			// not flip every step while outside. For example, with minX 0, x -0.2 and velocity -1,
			// velocity becomes 1 and scale -1.
			if (this.cachedTransform.position.x < this.minX && this.velocity < 0 || this.cachedTransform.position.x > this.maxX && this.velocity > 0) 
			{
				this.velocity *= -1;
				if(this.velocity > 0)
				{
					cachedTransform.localScale = new Vector3(-1, 1, 1);
				}else if(this.velocity < 0)
				{
					cachedTransform.localScale = new Vector3(1, 1, 1);
				}
			}
		}
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{
		CheckTrigger(other);
	}
	
	void OnTriggerStay2D (Collider2D other)
	{
		CheckTrigger(other);
	}
	
	public void CheckTrigger (Collider2D other)
	{
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable) 
		{
			// The enemy turns away from the player before dealing damage; at equal x its direction
			// stays the same.
			if (other.transform.position.x > this.cachedTransform.position.x) {
				this.velocity = -1;
			} else if (other.transform.position.x < this.cachedTransform.position.x) {
				this.velocity = 1;
			}
			cachedTransform.localScale = new Vector3 (-this.velocity, 1, 1);
			CharacterManager.Instance.health2D.Damage (this.damage, this.cachedTransform, true);
		}
	}
	
	public void DealDamage ()
	{
		if (!isDead) {
			float pitch = UnityEngine.Random.Range (1.0f, 1.2f);
			SoundManager.PlaySFX (hitSound, false, 0, float.MaxValue, pitch);

			this.currentHP --;
			
			boneAnimation.Play("Hit");
			DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25F)
				.SetLoops(2, LoopType.Yoyo)
					.SetId("hit")
					.ChangeStartValue(Color.white);
			
			if(this.currentHP <= 0)
			{
				this.Kill();
			}else
			{
				// While stunned, FixedUpdate stops writing velocity. Cancelling first restarts the
				// 0.3 s timer, so quick hits keep the enemy stunned.
				this.stunned = true;
				CancelInvoke ("StunOff");
				Invoke ("StunOff", stunTime);
				boneAnimation.PlayQueued("Walk");
			}
		}
	}
	
	public void Kill ()
	{
		SoundManager.PlaySFX (deathSound, false, 0, float.MaxValue, float.MaxValue);

		gameObjectEnable.SetActive(false);
		this.isDead = true;
		// A kinematic body and disabled colliders end physics and trigger contact after death.
		base.rigidbody2D.isKinematic = true;
		foreach (Collider2D c in GetComponents<Collider2D>()) {
			c.enabled = false;
		}
		StartCoroutine(DoDie());
	}
	
	IEnumerator DoDie()
	{
		this.velocity = 0;
		boneAnimation.Play("Die");
		yield return new WaitForSeconds (this.dieAnimationTime);
		Destroy (this.gameObject);
	}

	private void StunOff()
	{
		stunned = false;

		// Turns toward the player when the stun ends: a player to the left turns a velocity of 1
		// into -1, and a player to the right does the reverse.
		if (CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x) 
		{
			if(velocity == 1)
			{
				this.velocity = -1;
				cachedTransform.localScale = new Vector3 (1, 1, 1);
			}
		}else
		{
			if(velocity == -1)
			{
				this.velocity = +1;
				cachedTransform.localScale = new Vector3 (-1, 1, 1);
			}
		}
	}
}
