/*
 * Drives a ground enemy that patrols between two local x bounds, damages the player on contact,
 * and multiplies by spawning pooled copies of itself. The first instance to run Start becomes the
 * parent. It owns the shared clone count and starts a repeating Clone timer on its next enabling.
 * Each clone is shrunk and frozen by StartClone, then WakeUpClone gives it gravity, movement and
 * its own clone timer, all counted against the parent's limit. Hits go through DealDamage, which
 * either stuns the cell or calls Kill. Kill plays the death animation, schedules the explosion and
 * recycles clones but leaves the parent in place.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyCancerCell : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	public float maxX;
	public float minX;
	/// <summary>
	/// Horizontal direction, +1 or -1, and 0 once dying. FixedUpdate multiplies it by currentSpeed,
	/// and localScale.x is set to its opposite sign.
	/// </summary>
	private float velocity = 1;

	public float speed;
	private float stunTime = 0.4f;
	public float dieAnimationTime;
	private bool hasHitPlayer = false;
	private bool isDead = false;


	private int currentHP;

	private BoneAnimation boneAnimation;
	public Transform animationPrefab;
	public Vector3 position;

	private bool stunned = false;

	/// <summary>
	/// x scale given to the animation child in Start.
	/// </summary>
	public int scale = 1;

	private Transform cachedTransform;
	private Rigidbody2D cachedRigidbody2D;

	private float currentSpeed;

	/// <summary>
	/// The spawning Clone call sets this before StartClone. A null value in Start marks this
	/// instance as the parent, which then points at itself.
	/// </summary>
	private EnemyCancerCell parent;
	private bool isParent = false;

	private bool cloneStarted = false;
	public int cloneInterval = 6;
	/// <summary>
	/// Only the parent's copy is used. It starts at 1 to count the parent, so with maxClones 5
	/// Clone stops once the parent plus four clones exist. Kill decrements it.
	/// </summary>
	private int qtyClones = 1;
	public int maxClones = 5;
	public bool agressive = false;

	public string hitSound = "hit-1";
	public string deathSound = "monster-death-1";

	void OnEnable()
	{
		// OnEnable runs before Start on the first enabling, so that call only sets started. Later
		// enablings hide gameObjectEnable and restart the walk. The parent's Clone timer starts
		// only once, guarded by invoked.
		if(started)
		{
			gameObjectEnable.SetActive(false);
			
			if(cloneStarted)
			{
				boneAnimation.Play("Walk");
			}
			
			if(isParent && !invoked)
			{
				// Integer Random.Range excludes its upper bound, so it adds -1, 0 or 1. With an
				// interval of 6, the first clone comes after 6 s and later ones every 5, 6 or 7 s.
				InvokeRepeating("Clone", cloneInterval, cloneInterval + Random.Range(-1, 2));
				invoked = true;
			}
		}
		started = true;
	}

	private bool started = false;

	void Start ()
	{
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;

		Transform animationT = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
		animationT.parent = cachedTransform;
		animationT.localPosition = position;
		animationT.localScale = new Vector3(scale, 1, 1);
		boneAnimation = animationT.GetComponent<BoneAnimation>();

		currentHP = HP;

		boneAnimation.Play("Walk");

		// The particle system is unparented so it stays in the world after this object is
		// recycled.
		explosionPosition = boneAnimation.GetBoneTransform("Body").FindChild("Explosion Position");
		particleExplosion.transform.parent = null;
		particleExplosion.transform.localScale = Vector3.one;

		cloneStarted = true;
		if(parent == null)
		{
			isParent = true;
			parent = this;
			if(!agressive)
				GameManager.Instance.prefabEnemyCancerCell.CreatePool(5);
			else
				GameManager.Instance.prefabEnemyCancerCellAgressive.CreatePool(5);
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
		// A freshly created clone reaches this from Clone before its Start has set cloneStarted,
		// so the call does nothing. Start then calls it again once parent has been assigned.
		if(cloneStarted)
		{
			isParent = false;
			collider2D.enabled = true;
			cachedTransform.parent = parent.cachedTransform.parent;
			cachedRigidbody2D.gravityScale = 0;
			currentHP = HP;
			currentSpeed = 0;
			// Starts at 80% size facing against velocity and tweens to full size over 0.8 s. Zero
			// gravity and zero speed hold it in place meanwhile.
			cachedTransform.localScale = new Vector2(-velocity * 0.8f, 0.8f);

			cachedTransform.DOScale(new Vector2(-velocity, 1), 0.8f);
			
			isDead = false;
			cachedRigidbody2D.isKinematic = false;

			boneAnimation.Play("Walk");

			// Integer Random.Range(1, 3) gives a wake-up delay of 1 or 2 seconds.
			Invoke("WakeUpClone", Random.Range(1, 3));
		}
	}

	private void Clone()
	{
		// Count and limit are read from the parent, so every clone draws on one shared budget.
		if(parent.qtyClones < parent.maxClones && !isDead)
		{
			print("CLONE");
			GameObject clone;
			if(!agressive)
				clone = GameManager.Instance.prefabEnemyCancerCell.Spawn(cachedTransform.position, Quaternion.identity);
			else
				clone = GameManager.Instance.prefabEnemyCancerCellAgressive.Spawn(cachedTransform.position, Quaternion.identity);
			EnemyCancerCell cloneEnemyCancerCell = clone.GetComponent<EnemyCancerCell>();
			cloneEnemyCancerCell.maxX = maxX;
			cloneEnemyCancerCell.minX = minX;
			cloneEnemyCancerCell.velocity = velocity;
			cloneEnemyCancerCell.parent = parent;
			cloneEnemyCancerCell.parent.qtyClones++;
			cloneEnemyCancerCell.StartClone();
		}
	}

	private void WakeUpClone()
	{
		if(!isDead)
		{
			collider2D.enabled = true;
			cachedRigidbody2D.gravityScale = 1;
			// The clone falls first and only starts walking 0.4 s later through StartMove.
			Invoke("StartMove", 0.4f);
			InvokeRepeating("Clone", cloneInterval, cloneInterval + Random.Range(-1, 2));
		}
	}

	private void StartMove()
	{
		currentSpeed = speed;
	}
	
	void FixedUpdate () 
	{
		if(!isDead && !stunned)
		{
			cachedRigidbody2D.velocity = new Vector2(velocity * currentSpeed, 0);
			
			// Reverses only when past a bound and still heading outward, so a cell outside the
			// range turns once instead of flipping every step. Example: with minX -3 and x -3.2
			// moving left, velocity becomes +1, and the next step does not flip again.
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
		// Enter and Stay both call this, so a player who stays in contact is hit again as soon as
		// invulnerability ends. The cell turns away from the player first, keeping its direction
		// if both x positions are equal.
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

			// Tints from white to damageColor over 0.25 s and back, via two yoyo loops.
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
				// Cancelling first restarts the 0.4 s stun on every hit instead of stacking
				// StunOff calls.
				CancelInvoke("StunOff");
				Invoke("StunOff", stunTime);
				boneAnimation.PlayQueued("Walk");
			}
		}
	}
	
	public void Kill()
	{
		// Stops this cell cloning. The shared count then drops at once, so living relatives can
		// spawn a replacement on their next tick.
		CancelInvoke("Clone");
		// The explosion fires 0.53 s into the death animation.
		Invoke("Explode", 0.53f);

		parent.qtyClones--;
		isDead = true;
		cachedRigidbody2D.isKinematic = true;
		collider2D.enabled = false;
		
		StartCoroutine(DoDie());
	}

	IEnumerator DoDie()
	{
		velocity = 0;

		boneAnimation.Play("Die");

		yield return new WaitForSeconds(dieAnimationTime);
		// Only clones are returned to the pool; the parent stays where it died.
		if(!isParent)
			cachedTransform.Recycle();
	}


	private void Explode()
	{
		float pitch = Random.Range(1f, 1.2f);
		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, pitch);

		particleExplosion.transform.position = explosionPosition.position;
		// Stopping before Play restarts the effect even if an earlier explosion is still running.
		particleExplosion.Stop ();
		particleExplosion.Play();
	}

	private void StunOff()
	{
		stunned = false;
		// When the stun ends, the cell turns toward the player if it was heading away, using world
		// x.
		if(CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x)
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
	public ParticleSystem particleExplosion;
	private Transform explosionPosition;

	public GameObject gameObjectEnable;

	private bool invoked = false;
}
