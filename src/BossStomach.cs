/*
 * Runs a boss that waits, then rolls sideways until it hits something, recoils and rolls back the
 * other way. Attack arms a roll and, after its delays, clears idle so FixedUpdate pushes the
 * rigidbody along direction. A collision during a roll starts HitWall, which flips direction,
 * settles the body and restarts Attack. DealDamage branches on attacking: a resting boss loses HP
 * and updates the health bar, while a rolling one only deflects the shot and pushes the player
 * back. Kill sets isDead, which the trigger, damage and coroutine checks read before DoDie
 * destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BossStomach : MonoBehaviour, InterfaceEnemy
{
	public int HP;
	public int damage = 1;
	public float speed = 1;
	private bool idle = true;
	private bool isDead;
	private int currentHP;
	public float dieAnimationTime;
	private Transform cachedTransform;
	public SmoothMoves.BoneAnimation boneAnimation;
	public CircleCollider2D damageCollider;
	public Transform particleHit;
	public Transform particleHitAttacking;
	private Rigidbody2D cachedRigidbody2D;
	private float originalPosY;
	public ParticleSystem particleImpact;
	public Transform transformParticleImpact;
	private bool attacking;
	/// <summary>
	/// Two-slot pools filled in Start; a hit uses the first slot that is not playing, and if both
	/// are busy no particle shows.
	/// </summary>
	private ParticleSystem[] particlesHit = new ParticleSystem[2];
	private ParticleSystem[] particlesHitAttacking = new ParticleSystem[2];
	/// <summary>
	/// Roll sign read by FixedUpdate and HitWall: 1 moves toward +x and -1 toward -x; HitWall
	/// negates it on each impact.
	/// </summary>
	private int direction = 1;

	public string hitSound = "hit-1";
	string deathSound = "boss-death-stomach";
	public string ricocheteSound = "hit-hard-1";
	
	void Start ()
	{
		this.cachedRigidbody2D = this.GetComponent<Rigidbody2D>();
		this.cachedTransform = this.transform;
		this.originalPosY = cachedTransform.position.y;
		particlesHit [0] = (Instantiate (particleHit, Vector3.zero, Quaternion.Euler (new Vector3 (0, 180, 180))) as Transform).particleSystem;
		particlesHit [1] = (Instantiate (particleHit, Vector3.zero, Quaternion.Euler (new Vector3 (0, 180, 180))) as Transform).particleSystem;

		particlesHitAttacking [0] = (Instantiate (particleHitAttacking, Vector3.zero, Quaternion.Euler (new Vector3 (0, 180, 180))) as Transform).particleSystem;
		particlesHitAttacking [1] = (Instantiate (particleHitAttacking, Vector3.zero, Quaternion.Euler (new Vector3 (0, 180, 180))) as Transform).particleSystem;
		
		
		this.currentHP = this.HP;
	}

	/// <summary>
	/// Shows the boss health bar and starts the first Attack cycle. It sets a six-second crossfade
	/// for the boss music, then sets the crossfade back to zero for later calls.
	/// </summary>
	private void ActivateBoss ()
	{
		ScreenManager.Instance.screenIngame.EnableBossHealthBar ();
		boneAnimation.Play("Idle");
		StartCoroutine(Attack());
		
		SoundManager.SetCrossDuration(6.0f);
		SoundManager.Play(MusicFiles.Instance.musicBoss4, true, null);
		SoundManager.SetCrossDuration(0.0f);
	}
	
	void FixedUpdate ()
	{
		// Velocity is written only during a roll; y is forced to zero, so the body moves straight
		// along x at speed.
		if (!this.isDead && !idle) 
		{
			this.cachedRigidbody2D.velocity = new Vector2 (this.direction * this.speed, 0);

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
		// Runs on both enter and stay, so a player who stays inside the trigger is hit again once
		// invulnerability ends.
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable && !isDead) 
		{
			CharacterManager.Instance.health2D.Damage (this.damage, this.cachedTransform, true);
		}
	}
	
	public void DealDamage ()
	{
		if (!isDead) {
			if(!attacking)
			{
				float pitch = UnityEngine.Random.Range (1.0f, 1.2f);
				SoundManager.PlaySFX (hitSound, false, 0, float.MaxValue, pitch);

				
				for (int n = 0; n < 2; n ++) {
					if (!particlesHit [n].isPlaying) {
						particlesHit [n].transform.position = CharacterManager.Instance.lastShotCollisionPosition;
						particlesHit [n].Play ();
						break;
					}
				}
				this.currentHP --;
				
				boneAnimation.mRenderer.sharedMaterial.DOColor (GameManager.damageColor, 0.25F)
					.SetLoops(2, LoopType.Yoyo)
						.ChangeStartValue(Color.white);
				boneAnimation.CrossFade("Hit");
				

				// The bar shows the fraction of HP left: with HP 20, five hits leave 15 / 20 =
				// 0.75.
				ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;
				
				if(currentHP <= 0)
				{
					Kill();
				}
			}else
			{
				// A rolling boss loses no HP; the shot is deflected instead.
				float pitch = UnityEngine.Random.Range (1.0f, 1.15f);
				SoundManager.PlaySFX (ricocheteSound, false, 0, float.MaxValue, pitch);

				for (int n = 0; n < 2; n ++) {
					if (!particlesHitAttacking [n].isPlaying) {
						particlesHitAttacking [n].transform.position = CharacterManager.Instance.lastShotCollisionPosition;
						particlesHitAttacking [n].Play ();
						break;
					}
				}
				
				// Pushes the player away from the boss: a player to the left of the boss gets -1,
				// otherwise 1.
				CharacterManager.Instance.StartCoroutine(CharacterManager.Instance.RicocheteBackBoss((CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x) ? -1 : 1));
			}
		}
	}
	
	public void Kill ()
	{
		SoundManager.PlaySFX (deathSound, false, 0, float.MaxValue, float.MaxValue);
		// Set before DoDie runs, so later hits, trigger contacts and pending Attack or HitWall
		// steps treat the boss as dead.
		isDead = true;
		StartCoroutine(DoDie());
	}
	
	IEnumerator DoDie()
	{
		// Turning off the damage collider and setting idle stop contact damage and roll velocity
		// during the death animation.
		this.damageCollider.enabled = false;
		this.idle = true;
		StopCoroutine(Attack());
		StopCoroutine(HitWall());
		boneAnimation.CrossFade("Die");
		GameManager.Instance.DefeatBoss();
		SoundManager.SetCrossDuration(4.5f);
		SoundManager.StopMusic();
		yield return new WaitForSeconds (dieAnimationTime);
		Destroy (gameObject);
	}
	
	IEnumerator Attack()
	{
		// A non-kinematic body lets collisions reach OnCollisionEnter2D. Impacts count only once
		// attacking turns on after 2 s, and idle clears 0.57 s later, when FixedUpdate starts
		// pushing.
		if (!isDead) {
			cachedRigidbody2D.isKinematic = false;
			yield return new WaitForSeconds(2.0f);
			if(!isDead)
			{
				attacking = true;
				boneAnimation.CrossFade("IdleToRoll");
				boneAnimation.CrossFadeQueued("Roll");
			}
			yield return new WaitForSeconds(0.57f);
			idle = false;
		}
	}
	
	IEnumerator HitWall ()
	{
		CameraController.Instance.PlayShake(0.9f, 13, 0.11f);
		particleImpact.Stop();
		// The impact effect is placed by the direction of the roll that just ended, before that
		// direction is negated.
		if(direction == 1)
		{
			transformParticleImpact.SetPositionX(-115.38f);
			transformParticleImpact.localEulerAngles = new Vector3(0, -90, 90);
		}
		else
		{
			transformParticleImpact.SetPositionX(-148.84f);
			transformParticleImpact.localEulerAngles = new Vector3(180, -90, 90);
		}
		particleImpact.Play();
		// A kinematic body and the reset Y hold the boss at its starting height during the recoil.
		// The recoil is a 1.5-unit move along the new direction: after a roll with direction 1, it
		// moves 1.5 toward -x.
		cachedRigidbody2D.isKinematic = true;
		cachedTransform.SetPositionY(originalPosY);
		// Clearing attacking here keeps further collisions during the recoil from starting another
		// HitWall.
		attacking = false;
		direction = -direction;
		idle = true;
		boneAnimation.CrossFade("RollToIdle");
		cachedTransform.DOMoveX(cachedTransform.position.x + (1.5f * direction), 0.25f);
		yield return new WaitForSeconds (0.9f);
		
		if (!isDead) {
			// Scale x follows the new direction so the sprite faces its next roll.
			cachedTransform.localScale = new Vector2 (direction, 1);
			StartCoroutine (Attack ());
		}
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		// Only impacts during a roll start the bounce.
		if(attacking)
		{
			StartCoroutine(HitWall());
		}
		print("COL" + col.gameObject.name);
	}
}
