/*
 * Runs a boss that stays inactive until ActivateBoss. Once active, it moves along its local right
 * axis every frame at moveSpeed, and its rotation decides the direction. While the player is
 * inside the water area, FixedUpdate turns it toward the player. Otherwise it patrols between minX
 * and maxX. Invoke timers cycle it through walk, chase and exhaust, and LerpMoveSpeed coroutines
 * ramp the speed between these states. Hits lower currentHP and the health bar, and at zero Kill
 * runs the death sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SmoothMoves;

public class BossBladder : MonoBehaviour,InterfaceEnemy {
	public int HP;
	bool isDead;
	int currentHP;
	public int damage = 1;
	public BoneAnimation boneAnimation;
	public float dieAnimationTime;
	Transform cachedTransform;
	ParticleSystem[] particlesHit = new ParticleSystem[2];
	ParticleSystem[] particlesHitAttacking = new ParticleSystem[2];
	public Transform particleHit;
	public Transform particleHitAttacking;
	Rigidbody2D cachedRigidbody2D;
	public GameObject customCollider;
	public GameObject customCollider2;
	public float smoothRotation;
	public float moveSpeed;
	public float smoothRotationNormal;
	public float moveSpeedNormal;
	public float smoothRotationChasing;
	public float moveSpeedChasing;
	public Transform minX;
	public Transform maxX;
	public Transform maxY;
	public Transform waterLimitX;
	public Transform waterLimitY;
	public bool waitingPlayerSwim;
	public bool stopLook;
	bool chasing;
	public float[] chaseDurationRange;
	public float[] exhaustDurationRange;
	bool exhaust;
	int direction = -1;
	public string hitSound = "hit-1";
	string deathSound = "boss-death-bladder";

	public float timeToStartChase = 4.0f;
	void Start () {
		cachedRigidbody2D = rigidbody2D;

		cachedTransform = transform;
		// isDead starts true, so Update, FixedUpdate, CheckTrigger and DealDamage all do nothing
		// until ActivateBoss clears it.
		isDead = true;
		currentHP = HP;
	}

	bool InsideWater(){
		// The player counts as inside the water only when below waterLimitY and also left of
		// waterLimitX.
		return CharacterManager.Instance.cachedTransform.position.y < waterLimitY.position.y && CharacterManager.Instance.cachedTransform.position.x < waterLimitX.position.x;
	}

	void FixedUpdate(){
		
		// Steering and flipping both pause while exhaust is set, so the boss keeps the heading it
		// had when the chase ended.
		if(!isDead && !exhaust){
			if(!stopLook){
				if(InsideWater()){
					EndWaitForPlayerSwim();

					//GAMBIARRA
					cachedTransform.FaceObjectSmooth(CharacterManager.Instance.cachedTransform.position,Extensions.FacingDirection.RIGHT, smoothRotation);

				}else{
					WaitForPlayerSwim();

				}
			}

			// A z angle between 90 and 270 means the boss is heading left, so the y scale is
			// flipped to keep the sprite upright. For example, 180 gives (1,-1,1) and 30 gives
			// (1,1,1).
			float angle = cachedTransform.localEulerAngles.z;
			if(angle >= 90 && angle <= 270){
				cachedTransform.localScale = new Vector3(1,-1,1);
			}else{
				cachedTransform.localScale = new Vector3(1,1,1);
			}
		}
	}

	void EndWaitForPlayerSwim(){
		// Acts only on the change out of patrol mode. StartWalk then restarts the walk/chase
		// cycle, which WaitForPlayerSwim cancelled.
		if(waitingPlayerSwim){
			print("END WAIT FOR SWIM");
			waitingPlayerSwim = false;
			if(cachedTransform.position.x <= CharacterManager.Instance.cachedTransform.position.x){

			}else if(cachedTransform.position.x >=CharacterManager.Instance.cachedTransform.position.x){
			}
			StartWalk();
		}
	}

	void WaitForPlayerSwim(){
		// On the first frame of patrol, pending state timers and speed coroutines are stopped and
		// the speed is reset. Without this, a chase scheduled earlier could fire while the player
		// is out of the water. The flipped y scale gives the heading, where -1 means moving toward
		// minX.
		if(!waitingPlayerSwim){
			CancelInvoke("StopChase");
			CancelInvoke("StartChase");
			CancelInvoke("StartWalk");

			//GAMBIARRA
			StopAllCoroutines();
			moveSpeed = moveSpeedNormal;
			stopLook = false;
			waitingPlayerSwim = true;
			direction = (int)cachedTransform.localScale.y;

		}
		// At a bound the boss snaps to face the other end and reverses. The direction test stops
		// it from reversing again on every frame while it is still past the bound.
		if(cachedTransform.position.x <= minX.position.x && direction == -1){
			direction = 1;
			cachedTransform.FaceObject(maxX.position,Extensions.FacingDirection.RIGHT);
		}else if(cachedTransform.position.x >= maxX.position.x && direction == 1){
			direction = -1;
			cachedTransform.FaceObject(minX.position,Extensions.FacingDirection.RIGHT);
		}
		
		if(direction == 1){
			cachedTransform.FaceObjectSmooth(maxX.position,Extensions.FacingDirection.RIGHT,smoothRotation);
		}else{
			cachedTransform.FaceObjectSmooth(minX.position,Extensions.FacingDirection.RIGHT,smoothRotation);
		}

	}


	// Update is called once per frame
	void Update () {	
		if(!isDead){
			// Within 1.5 units, steering is frozen for at least one second so the boss passes
			// through instead of circling the player. StartLook then decides when steering
			// resumes.
			if(PlayerDistance() <= 1.5f && !stopLook){
				stopLook = true;
				Invoke("StartLook",1.0f);
			}
			cachedTransform.Translate(Vector3.right * moveSpeed * Time.deltaTime);
		}
	}



	float PlayerDistance(){
		return Vector2.Distance(cachedTransform.position,CharacterManager.Instance.cachedTransform.position);
	}

	/// <summary>
	/// If the player is in the water and more than 3 units away, the boss snaps to face them and
	/// releases steering 0.1s later. If the player is closer, it retries every 0.15s with steering
	/// still frozen. Outside the water, steering is released at once so patrol can run.
	/// </summary>
	void StartLook(){
		if(InsideWater()){

			if(PlayerDistance() > 3){
				cachedTransform.FaceObject(CharacterManager.Instance.cachedTransform.position,Extensions.FacingDirection.RIGHT);
				
				float angle = cachedTransform.localEulerAngles.z;
				if(angle >= 90 && angle <= 270){
					cachedTransform.localScale = new Vector3(1,-1,1);
				}else{
					cachedTransform.localScale = new Vector3(1,1,1);
				}
				Invoke("EndTurning",0.1f);
			}else{
				Invoke("StartLook",0.15f);
			}


		}else{

			stopLook = false;
		}
	}

	void EndTurning(){
		stopLook = false;
	}



	void ActivateBoss(){
		isDead = false;
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();
		// The boss track crossfades in over 6 seconds, and the duration is then set back to 0.
		SoundManager.SetCrossDuration(6.0f);
		SoundManager.Play(MusicFiles.Instance.musicBoss6,true);
		SoundManager.SetCrossDuration(0.0f);		
		boneAnimation.Play("Walk");
		// The first chase begins timeToStartChase seconds after activation.
		Invoke("StartChase",timeToStartChase);
	}


	void OnTriggerEnter2D( Collider2D other )
	{
		CheckTrigger(other);
		
	}
	
	void OnTriggerStay2D( Collider2D other)
	{
		CheckTrigger(other);
	}
	
	public void CheckTrigger(Collider2D other){
		// Only the player's body takes contact damage. This also runs on Stay, so damage repeats
		// once invulnerability ends.
		if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable && !isDead){
			CharacterManager.Instance.health2D.Damage(damage,cachedTransform,true);
			
		}
	}

	public void DealDamage(){
		if(!isDead){

			// Pitch is random between 1.0 and 1.2, so repeated hits sound different.
			float randomPitch = Random.Range(1.0f,1.2f);
			SoundManager.PlaySFX(hitSound,pitch:randomPitch);
			
			currentHP--;
			boneAnimation.CrossFade("Hit");

			if(currentHP <= 0){
				Kill();
			}else{
				// The tween goes to the damage colour and back once and ends on white.
				// AnimationAfterHit restores the state animation after the hit plays.
				boneAnimation.sharedMaterial.DOColor(GameManager.damageColor,0.25f).SetLoops(2,LoopType.Yoyo).ChangeEndValue(Color.white,true);
				Invoke("AnimationAfterHit",0.5f);

			}
			// The bar shows the remaining fraction. For example, HP 20 with currentHP 15 gives
			// 0.75.
			ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;
		}
	}

	void AnimationAfterHit(){
		if(!isDead){
			if(chasing){
				boneAnimation.CrossFade("Chase");
			}else if(exhaust){
				boneAnimation.CrossFade("Exhaust");
			}else{
				boneAnimation.CrossFade("Walk");
			}
		}
	}

	public void Kill(){
		SoundManager.PlaySFX(deathSound);
		isDead = true;
		StartCoroutine(DoDie());
	}

	IEnumerator DoDie(){
		customCollider.SetActive(false);
		customCollider2.SetActive(false);
		GameManager.Instance.DefeatBoss();
		// A small gravity scale makes the body sink slowly during the death animation.
		cachedRigidbody2D.gravityScale = .05f;

		boneAnimation.Play("Die");
		SoundManager.SetCrossDuration(4.5f);
		SoundManager.StopMusic();
		yield return new WaitForSeconds(dieAnimationTime);
		Destroy(gameObject);
	}


	
	void StartChase(){
		if(!isDead){
			chasing = true;
			print("PERSEGUINDO");

			boneAnimation.CrossFade("Chase");
			StartCoroutine(LerpMoveSpeed(0.0f,moveSpeedChasing,0.5f));
			// The chase lasts a random time between chaseDurationRange[0] and
			// chaseDurationRange[1], so the array needs both entries.
			Invoke("StopChase",Random.Range(chaseDurationRange[0],chaseDurationRange[1]));		
		}
	}
	
	void StopChase(){
		if(!isDead){
			chasing = false;
			// Setting exhaust makes FixedUpdate stop steering until StartWalk clears it.
			exhaust = true;
			
			print("EXAUSTO");
			StartCoroutine(LerpMoveSpeed(moveSpeedChasing,0.0f,1.0f));
			boneAnimation.CrossFade("Exhaust");
			Invoke("StartWalk",Random.Range(exhaustDurationRange[0],exhaustDurationRange[1]));
		}
	}
	
	void StartWalk(){
		if(!isDead){
			exhaust = false;
			print("ANDANDO");

			StartCoroutine(LerpMoveSpeed(0.0f,moveSpeedNormal,0.5f));
			boneAnimation.CrossFade("Walk");
			Invoke("StartChase",timeToStartChase);
		}

	}

	IEnumerator LerpMoveSpeed(float val, float targetVal, float overTime)
	{
		float startTime = Time.time;
		while (Time.time < startTime + overTime)
		{
			// The speed moves linearly with elapsed time. For example, a 0-to-4 ramp over 0.5s is
			// at 2 after 0.25s.
			moveSpeed = Mathf.Lerp(val, targetVal, (Time.time - startTime) / overTime);
			yield return null;
		}
	}
}
