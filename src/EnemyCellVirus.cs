/*
 * Drives a patrolling enemy that clones itself from a pool and periodically raises an aura with
 * its own collider. The first instance to run Start becomes the parent. It owns the shared clone
 * count and, on its next enabling, starts cloning plus a 4 s aura timer. Each clone is frozen and
 * grown by StartClone, then WakeUpClone starts its movement, aura timer and own cloning. At setup
 * the aura is hidden by zeroing its sprite scale and parking its collider at y 9999. EnableAura
 * brings the collider back to its recorded height and tweens the sprite in. DoDie plays the death
 * animation and recycles only clones.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public partial class EnemyCellVirus : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	public float maxX;
	public float minX;
	private float velocity = 1;

	public float speed;
	private float stunTime = 0.15f;
	public float dieAnimationTime;
	private bool hasHitPlayer = false;
	private bool isDead = false;


	private int currentHP;

	private BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;

	private bool stunned = false;

	private Transform cachedTransform;
	private SpriteRenderer spriteAura;
	private Transform spriteAuraTransform;
	private Transform auraCollider;
	private ParticleSystem particleCrystal;
	/// <summary>
	/// World y of the aura collider, captured in Start before it is parked. EnableAura moves it
	/// back here.
	/// </summary>
	private float originalColliderPositionY;
	private Rigidbody2D cachedRigidbody2D;

	private float currentSpeed;

	private EnemyCellVirus parent;
	public bool isParent = false;
	private bool cloneStarted = false;
	public int cloneInterval = 6;
	/// <summary>
	/// Only the parent's copy is used. It starts at 1 for the parent itself, so with maxClones 5
	/// cloning stops at four clones, counted across the whole family.
	/// </summary>
	private int qtyClones = 1;
	public int maxClones = 5;

	public string hitSound = "hit-1";
	public string deathSound = "monster-death-1";

	void OnEnable()
	{
		if(started)
		{
			gameObjectEnable.SetActive(false);
			
			if(cloneStarted)
			{
				boneAnimation.Play("Walk");
			}
			
			if(isParent && !invoked)
			{
				// Integer Random.Range(-1, 2) adds -1, 0 or 1. With 6, the first clone comes after
				// 6 s and then every 5, 6 or 7 s.
				InvokeRepeating("Clone", cloneInterval, cloneInterval + Random.Range(-1, 2));
				Invoke("StartAura", 4);
				invoked = true;
			}
		}
		started = true;
	}

	private bool started = false;

	public GameObject gameObjectEnable;

	private bool invoked = false;
	
	void Start ()
	{
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;

		Transform animationT = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
		animationT.parent = cachedTransform;
		animationT.localPosition = position;
		animationT.localScale = new Vector3(1, 1, 1);
		boneAnimation = animationT.GetComponent<BoneAnimation>();

		// These paths are looked up under the instantiated animation rig, so they depend on its
		// hierarchy.
		Transform aura = animationT.FindChild("Root/Body/Aura");
		auraCollider = aura.FindChild("Collider");
		spriteAuraTransform = aura.FindChild("Sprite Aura");
		spriteAura = spriteAuraTransform.GetComponent<SpriteRenderer>();
		particleCrystal = animationT.FindChild("Root/Body/Cristal Particle").GetComponent<ParticleSystem>();

		currentHP = HP;

		boneAnimation.Play("Walk");

		originalColliderPositionY = auraCollider.position.y;
		spriteAuraTransform.localScale = Vector3.zero;
		// The aura starts invisible: zero sprite scale, with the collider parked far above the
		// level.
		auraCollider.SetPositionY(9999);

		cloneStarted = true;
		if(parent == null)
		{
			parent = this;
			isParent = true;
			GameManager.Instance.prefabEnemyCellVirus.CreatePool(5);
			cachedTransform.localScale = new Vector3(-1, 1, 1);
			currentSpeed = speed;
			
			gameObjectEnable.SetActive(true);
		}
		else
		{
			StartClone();
		}
	}

	private void StartClone()
	{
		// A new clone is reached from Clone before its own Start has set cloneStarted, so this
		// returns. Start repeats the call once parent is set.
		if(cloneStarted)
		{
			isParent = false;
			collider2D.enabled = true;
			cachedTransform.parent = parent.cachedTransform.parent;
			cachedRigidbody2D.gravityScale = 0;
			currentHP = HP;
			currentSpeed = 0;
			// Starts at 80% size facing against velocity and grows to full over 0.8 s, held still
			// by zero gravity and zero speed.
			cachedTransform.localScale = new Vector2(-velocity * 0.8f, 0.8f);
			
			cachedTransform.DOScale(new Vector2(-velocity, 1), 0.8f);
			
			isDead = false;
			cachedRigidbody2D.isKinematic = false;
			
			boneAnimation.Play("Walk");

			// Integer Random.Range(1, 3) gives a 1 or 2 second delay.
			Invoke("WakeUpClone", Random.Range(1, 3));
		}
	}

	private void Clone()
	{
		// Also skips while the object is inactive. Count and limit come from the parent, so all
		// clones share one budget.
		if(gameObject.activeInHierarchy && parent.qtyClones < parent.maxClones && !isDead)
		{
			GameObject clone = GameManager.Instance.prefabEnemyCellVirus.Spawn(cachedTransform.position, Quaternion.identity);
			EnemyCellVirus cloneEnemyCellVirus = clone.GetComponent<EnemyCellVirus>();
			cloneEnemyCellVirus.maxX = maxX;
			cloneEnemyCellVirus.minX = minX;
			cloneEnemyCellVirus.velocity = velocity;
			cloneEnemyCellVirus.parent = parent;
			cloneEnemyCellVirus.parent.qtyClones++;
			cloneEnemyCellVirus.StartClone();
		}
	}

	private void WakeUpClone()
	{
		if(!isDead)
		{
			collider2D.enabled = true;
			cachedRigidbody2D.gravityScale = 1;
			Invoke("StartMove", 0.4f);
			// The clone's aura rises 4 s after it wakes, as the parent's does after enabling.
			Invoke("StartAura", 4);
			InvokeRepeating("Clone", cloneInterval, cloneInterval + Random.Range(-1, 2));
		}
	}

	private void StartMove()
	{
		currentSpeed = speed;
	}

	private void StartAura()
	{
		// Checked again because the delayed call can arrive after death or deactivation, and
		// coroutines cannot start on an inactive object.
		if(!isDead && gameObject.activeInHierarchy)
		{
			StartCoroutine(EnableAura());
		}
	}
	
	void FixedUpdate () 
	{
		if(!isDead && !stunned)
		{
			cachedRigidbody2D.velocity = new Vector2(velocity * currentSpeed, 0);
			
			// Reverses only when outside a local bound and still heading outward. Example: with
			// maxX 5 and x 5.1 moving right, velocity becomes -1, and the next step does not flip
			// back.
			if(cachedTransform.localPosition.x < minX && velocity < 0 || cachedTransform.localPosition.x > maxX && velocity > 0)
			{
				velocity *= -1;
				
				if(velocity > 0)
				{
					cachedTransform.localScale = new Vector3(-1, 1, 1);
				}
				else if(velocity < 0)
				{
					cachedTransform.localScale = new Vector3(1, 1, 1);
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
		// Enter and Stay both call this, so continued contact damages again once invulnerability
		// ends. The enemy first turns away from the player.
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

			cachedTransform.localScale = new Vector3(-velocity, 1, 1);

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

			boneAnimation.Play("Hit");

			DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25f)
				.SetId("hit")
					.ChangeStartValue (Color.white)
					.SetLoops(2, LoopType.Yoyo);

			if(currentHP <= 0)
			{
				Kill();
			}
			else
			{
				stunned = true;
				CancelInvoke("StunOff");
				// Cancelling first restarts the 0.15 s stun on every hit.
				Invoke("StunOff", stunTime);
				boneAnimation.PlayQueued("Walk");
			}
		}
	}
	
	IEnumerator DoDie()
	{
		velocity = 0;

		boneAnimation.Play("Die");

		yield return new WaitForSeconds(dieAnimationTime);
		// Only clones are recycled; the parent remains in place.
		if(!isParent)
			cachedTransform.Recycle();
	}

	private void StunOff()
	{
		stunned = false;

		if(!isDead)
		{
			// Turns toward the player after a stun, comparing local x values.
			if(CharacterManager.Instance.cachedTransform.localPosition.x < cachedTransform.localPosition.x)
			{	
				if(velocity == 1)
				{
					velocity = -1;
					cachedTransform.localScale = new Vector3(1, 1, 1);	
				}
			}
			else
			{
				if(velocity == -1)
				{
					velocity = 1;
					cachedTransform.localScale = new Vector3(-1, 1, 1);	
				}
			}
		}
	}

	IEnumerator EnableAura()
	{
		// Lifts the collider 2 units, waits one frame, then moves its rigidbody with MovePosition
		// back to originalColliderPositionY.
		auraCollider.position = new Vector3(auraCollider.position.x, auraCollider.position.y + 2, auraCollider.position.z);
		yield return null;
		auraCollider.rigidbody2D.MovePosition(new Vector2(auraCollider.rigidbody2D.position.x, originalColliderPositionY));

		// Tween ids include the instance id. Killing them first makes repeated calls restart this
		// enemy's aura without touching other instances.
		DOTween.Kill("auraSize" + gameObject.GetInstanceID());
		DOTween.Kill ("auraFade" + gameObject.GetInstanceID());
		// The sprite shrinks from 2.1 x 1.2 to 0.8 x 0.5 while its alpha goes from 0 to 0.9, both
		// over 1 s with OutQuad easing.
		spriteAuraTransform.DOScale(new Vector3(0.8f, 0.5f, spriteAuraTransform.localScale.z), 1).ChangeStartValue(new Vector3(2.1f, 1.2f, spriteAuraTransform.localScale.z)).SetEase(Ease.OutQuad).SetId("auraSize" + gameObject.GetInstanceID());
		spriteAura.DOFade(0.9f, 1).ChangeStartValue(new Color(spriteAura.color.r, spriteAura.color.g, spriteAura.color.b, 0)).SetEase(Ease.OutQuad).SetId("auraFade" + gameObject.GetInstanceID());
	}
}
