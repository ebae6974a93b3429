/*
 * Runs the same patrol, contact damage, stun and death flow as a walking enemy, with gravity it
 * controls itself. FixedUpdate sets vertical velocity to zero each step while the enemy is alive
 * and not stunned, so gravity acts only during a stun or after Kill. Kill drops the enemy by
 * disabling its colliders and floorCollider, applying garvityAfterDeath and letting the body
 * rotate. DoDie then destroys it after the death animation.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EnemyBasicFloating : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	private float velocity = 1;
	public float maxX;
	public float minX;
	public float speed;
	private float stunTime = 0.25f;
	public float dieAnimationTime;
	private bool hasHitPlayer;
	private bool isDead;
	private int currentHP;
	private SmoothMoves.BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;
	public CircleCollider2D floorCollider;
	private bool stunned;
	/// <summary>
	/// Gravity scale applied in Kill so the dead body falls.
	/// </summary>
	public float garvityAfterDeath;
	public float startGravity = 1;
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
		// Gravity for the living enemy, which is noticeable mainly while stunned, since
		// FixedUpdate otherwise zeroes vertical velocity.
		this.rigidbody2D.gravityScale = startGravity;
		Transform animation = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
		animation.parent = cachedTransform;
		animation.localPosition = position;
		animation.localScale = Vector3.one;
		boneAnimation = animation.GetComponent<SmoothMoves.BoneAnimation>();
		this.currentHP = HP;
		// The walk starts here because started makes the first OnEnable skip it.
		boneAnimation.Play("Walk");
	}

	void OnEnable()
	{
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
			// The enemy reverses only past a bound while still moving outward. For example, with
			// maxX 10, x 10.3 and velocity 1, velocity becomes -1 and scale 1.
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
			if (other.transform.position.x > this.cachedTransform.position.x) {
				this.velocity = -1;
			} else if (other.transform.position.x < this.cachedTransform.position.x) {
				this.velocity = 1;
			}
			// Scale x is the negative of the new velocity, so the sprite faces away from the
			// player it just touched.
			cachedTransform.localScale = new Vector3 (-this.velocity, 1, 1);
			CharacterManager.Instance.health2D.Damage (this.damage, this.cachedTransform, true);
		}
	}
	
	public void DealDamage ()
	{
		if (!isDead) {
			this.currentHP --;
			boneAnimation.Play("Hit");
			float pitch = UnityEngine.Random.Range (1.0f, 1.2f);
			SoundManager.PlaySFX (hitSound, false, 0, float.MaxValue, pitch);

			DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25F)
				.SetLoops(2, LoopType.Yoyo)
					.SetId("hit")
						.ChangeStartValue(Color.white);
			
			if(this.currentHP <= 0)
			{
				this.Kill();
			}else
			{
				// While stunned, velocity is no longer forced, so gravity and knockback can move
				// the body. Cancelling first restarts the 0.25 s timer.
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
		foreach (Collider2D c in GetComponents<Collider2D>()) {
			c.enabled = false;
		}
		// floorCollider is also disabled by its reference, which covers it if it is not among this
		// object's own colliders.
		this.floorCollider.enabled = false;
		this.rigidbody2D.gravityScale = garvityAfterDeath;
		// Letting the body rotate allows it to tumble as it falls.
		this.rigidbody2D.fixedAngle = false;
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
		
		// When the stun ends the enemy turns toward the player: a player to the left turns a
		// velocity of 1 into -1.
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
