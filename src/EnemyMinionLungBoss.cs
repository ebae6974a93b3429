/*
 * A minion the lung boss throws out and then reuses from a pool. Launch throws it and marks it
 * airborne; its first collision clears that, and FixedUpdate then walks it between minX and maxX.
 * Touching the player turns it toward them and deals damage. DealDamage takes one HP and stuns it;
 * at zero, Kill frees a BossLung slot and recycles it after the die animation. StartClone resets
 * it for reuse.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled minion that BossLung throws out; it patrols like EnemyBasic between world x limits.
/// </summary>
public class EnemyMinionLungBoss : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	/// <summary>
	/// Direction of travel, +1 or -1, multiplied by speed; it is 0 only while dying.
	/// </summary>
	private float velocity = 1;
	public float maxX;
	public float minX;
	public float speed;
	private float stunTime = 0.3f;
	public float dieAnimationTime;
	private bool isDead;
	private bool launched;
	private int currentHP;
	private SmoothMoves.BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;
	private bool stunned;
	public int scale = 1;
	private Transform cachedTransform;
	private Rigidbody2D cachedRigidbody2D;
	public string hitSound = "hit-1";
	public string deathSound = "monster-death-1";

	void Awake()
	{
		cachedRigidbody2D = this.GetComponent<Rigidbody2D>();
		this.cachedTransform = this.transform;
		// The animation is built once per instance and survives recycling; the scale field flips
		// it on x.
		Transform animation = Instantiate(animationPrefab, Vector3.zero, Quaternion.identity) as Transform;
		animation.parent = cachedTransform;
		animation.localPosition = position;
		animation.localScale = new Vector3(scale, 1, 1);
		boneAnimation = animation.GetComponent<SmoothMoves.BoneAnimation>();
		// Facing follows localScale.x = -velocity, so a velocity of +1 shows as scale -1.
		cachedTransform.localScale = new Vector3(-1, 1, 1);
		this.currentHP = HP;
	}

	public void StartClone()
	{
		// launched is not cleared here; Launch sets it on each throw.
		this.currentHP = HP;
		this.isDead = false;
		this.stunned = false;
		cachedRigidbody2D.isKinematic = false;
		foreach (Collider2D c in GetComponents<Collider2D>()) {
			c.enabled = true;
		}
		boneAnimation.Play("Walk");
	}

	public void Launch(int direction)
	{
		// Thrown up and forward; the patrol starts when it lands.
		this.launched = true;
		this.velocity = direction;
		cachedTransform.localScale = new Vector3(-this.velocity, 1, 1);
		float power = BossLung.Instance.launchPower;
		// For example, power 5 and direction -1 give (-5, 5).
		cachedRigidbody2D.velocity = new Vector2(direction * power, power);
	}

	void OnCollisionEnter2D (Collision2D col)
	{
		// Any collision ends the flight, not only the floor.
		this.launched = false;
	}

	void FixedUpdate ()
	{
		if (!this.isDead && !stunned && !launched) 
		{
			this.cachedRigidbody2D.velocity = new Vector2 (this.velocity * this.speed, 0);
			// && binds tighter than ||, so it turns only when past a limit and still heading
			// outward; this keeps it from flipping every frame while it is outside.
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
		// Also called on trigger stay, so contact keeps hurting once the player's invulnerability
		// ends.
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable) 
		{
			// At equal x the direction is left as it was.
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
			// Tints toward damageColor and back, two 0.25-second yoyo loops starting from white.
			DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25F)
				.SetLoops(2, LoopType.Yoyo)
					.SetId("hit")
					.ChangeStartValue(Color.white);
			
			if(this.currentHP <= 0)
			{
				this.Kill();
			}else
			{
				this.stunned = true;
				// Cancelling first makes a new hit restart the full 0.3-second stun.
				CancelInvoke ("StunOff");
				Invoke ("StunOff", stunTime);
				boneAnimation.PlayQueued("Walk");
			}
		}
	}
	
	public void Kill ()
	{
		SoundManager.PlaySFX (deathSound, false, 0, float.MaxValue, float.MaxValue);

		// Frees a summon slot; BossLung only counts up.
		BossLung.qtyClones--;
		this.isDead = true;
		cachedRigidbody2D.isKinematic = true;
		foreach (Collider2D c in GetComponents<Collider2D>()) {
			c.enabled = false;
		}
		StartCoroutine(DoDie());
	}
	
	IEnumerator DoDie()
	{
		// isDead already stops FixedUpdate; zeroing the velocity also leaves a pending StunOff
		// with no ±1 direction to flip.
		this.velocity = 0;
		cachedRigidbody2D.velocity = Vector2.zero;
		boneAnimation.Play("Die");
		yield return new WaitForSeconds (this.dieAnimationTime);
		cachedTransform.Recycle();
	}

	private void StunOff()
	{
		stunned = false;

		// Turns it to face the player after a stun: if the player is to the left while it moves
		// right, it reverses.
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
