/*
 * Drives an enemy that walks upside down along a ceiling between two world x bounds and hurts the
 * player on contact. Fall turns it upright and gives it heavy gravity. Its next collision lowers
 * gravity, plays a landing animation and ends the falling state 0.3 s later. While falling, hits
 * still cost HP but neither play the hit animation nor stun it. Kill disables every collider and
 * destroys the object after the death animation.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyCeil : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	public float maxX;
	public float minX;
	private float velocity = 1;

	public float speed;
	/// <summary>
	/// Sign of the y scale: -1 hangs upside down and Fall sets it to 1. Every scale write reuses
	/// it.
	/// </summary>
	private int gravity = -1;
	private float stunTime = 0.15f;
	public float dieAnimationTime;
	private bool isDead = false;
	/// <summary>
	/// Set by Fall and cleared by EndFalling. It suppresses hit reactions and the turn after a
	/// stun.
	/// </summary>
	public bool falling = false;


	private int currentHP;

	private BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;

	private bool stunned = false;

	private Transform cachedTransform;
	private Rigidbody2D cachedRigidbody2D;

	public GameObject gameObjectEnable;

	public string hitSound = "hit-1";
	public string deathSound = "monster-death-1";

	void Awake ()
	{
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;

		Transform animationT = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
		animationT.parent = transform;
		animationT.localPosition = position;
		animationT.localScale = Vector3.one;
		boneAnimation = animationT.GetComponent<BoneAnimation>();
				
		currentHP = HP;
	}

	
	void OnEnable()
	{
		// The first OnEnable only marks started. Later enablings resume walking unless the enemy
		// is dead.
		if(!isDead && started)
		{
			boneAnimation.Play("Walk");
		}
		started = true;
	}
	
	private bool started = false;
	
	void FixedUpdate () 
	{
		if(!isDead && !stunned)
		{
			cachedRigidbody2D.velocity = new Vector2(velocity * speed, 0);
			
			// Bounds are compared with world x. Here x scale follows the sign of velocity, keeping
			// the gravity-based y.
			if(cachedTransform.position.x < minX && velocity < 0 || cachedTransform.position.x > maxX && velocity > 0)
			{
				velocity *= -1;
				
				if(velocity > 0)
				{
					cachedTransform.localScale = new Vector3(1, gravity, 1);
				}
				else if(velocity < 0)
				{
					cachedTransform.localScale = new Vector3(-1, gravity, 1);
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		CheckTrigger(other);
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		CheckTrigger(other);
	}
	
	public void CheckTrigger(Collider2D other)
	{
		// Called from both Enter and Stay, so contact keeps damaging whenever invulnerability
		// lapses.
		if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable)
		{
			if(other.transform.position.x > cachedTransform.position.x)
			{
				velocity = -1;
			}
			else if(other.transform.position.x < cachedTransform.position.x)
			{
				velocity = 1;
			}
			
			cachedTransform.localScale = new Vector3(velocity, gravity, 1);
			
			CharacterManager.Instance.health2D.Damage(damage, cachedTransform);
		}
	}
	
	public void DealDamage()
	{
		if(!isDead)
		{
			float pitch = Random.Range(1f, 1.2f);
			SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch);
			
			currentHP --;
			
			if(!falling)
				boneAnimation.Play("Hit");
			
			DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25f)
				.SetId("hit")
					.ChangeStartValue (Color.white)
					.SetLoops(2, LoopType.Yoyo);
			
			// A falling enemy that survives a hit is not stunned and keeps its current animation.
			if(currentHP <= 0)
			{
				Kill();
			}
			else if(!falling)
			{
				stunned = true;
				CancelInvoke("StunOff");
				Invoke("StunOff", stunTime);
				boneAnimation.PlayQueued("Walk");
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(falling)
		{
			// Any collision while falling does this. Until EndFalling runs 0.3 s later, further
			// contacts replay the landing and restart the timer.
			rigidbody2D.gravityScale = 1;
			boneAnimation.Play("Hit-Ground");
			Invoke("EndFalling", 0.3f);
		}
	}
	
	private void EndFalling()
	{
		falling = false;
	}
	
	public void Kill()
	{
		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue);

		isDead = true;
		rigidbody2D.isKinematic = true;
		// Turns off all 2D colliders on the object, so neither triggers nor body contacts remain
		// during the death animation.
		foreach(Collider2D col in GetComponents<Collider2D>())
		{
			col.enabled = false;
		}

		StartCoroutine(DoDie());
	}
	
	IEnumerator DoDie()
	{
		velocity = 0;
		
		boneAnimation.Play("Die");
		
		yield return new WaitForSeconds(dieAnimationTime);

		// Destroyed outright rather than returned to a pool.
		Destroy(gameObject);
	}

	public void Fall()
	{
		if(!falling && !isDead)
		{
			stunned = false;
			print("FALL");
			falling = true;
			gravity = 1;
			rigidbody2D.gravityScale = 30;
			// Keeps the facing direction but stands the enemy upright.
			cachedTransform.localScale = new Vector3(cachedTransform.localScale.x, 1, 1);
			boneAnimation.Play("Fall");
		}
	}

	private void StunOff()
	{
		stunned = false;

		// No turning happens while falling.
		if(!falling)
		{
			if(CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x)
			{	
				if(velocity == 1)
				{
					velocity = -1;
					cachedTransform.localScale = new Vector3(-1, gravity, 1);	
				}
			}
			else
			{
				if(velocity == -1)
				{
					velocity = 1;
					cachedTransform.localScale = new Vector3(1, gravity, 1);	
				}
			}
		}
	}
}
