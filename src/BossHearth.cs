/*
 * Runs a boss that, once activated, repeats a slam attack. It hops up one unit and back down. On
 * landing, Shake plays an impact and a camera shake and damages the player if they are grounded
 * 0.2s later. The boss then drops one pooled projectile at each storm position in a random order,
 * 0.5s apart, and pauses 2s before the next round. Hits show particles from a two-slot pool and
 * update the health bar.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class BossHearth : MonoBehaviour,InterfaceEnemy {
	public int HP;
	bool isDead;
	int currentHP;
	public Transform projectile;
	public int damage = 1;
	public float dieAnimationTime;
	Transform cachedTransform;
	public BoneAnimation boneAnimation;
	ParticleSystem[] particlesHit = new ParticleSystem[2];
	public GameObject directionChecker;
	public Transform[] stormPositions;
	bool attacking;
	public int shotSpeed = 10;
	public Transform particleHit;
	public ParticleSystem particleImpact;
	public string hitSound = "hit-1";
	string deathSound = "boss-death-hearth";

	// Use this for initialization
	void Start () {
		cachedTransform = transform;
		// The pool is created with 10 projectiles.
		projectile.CreatePool(10);
		// Two hit-particle instances allow two overlapping hit effects.
		particlesHit[0] = (Instantiate(particleHit,Vector3.zero, Quaternion.Euler(new Vector3(0,180,180))) as Transform).particleSystem;
		particlesHit[1] = (Instantiate(particleHit,Vector3.zero, Quaternion.Euler(new Vector3(0,180,180))) as Transform).particleSystem;
		currentHP = HP;
	}


	void ActivateBoss(){
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();
		boneAnimation.Play("Idle");
		Invoke("StartShoot",3.0f);
		SoundManager.SetCrossDuration(6.0f);
		SoundManager.Play(MusicFiles.Instance.musicBoss3,true);
		SoundManager.SetCrossDuration(0.0f);
	}
	
	void StartShoot(){
		StartCoroutine(Shoot());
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
		if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable && !isDead){
			CharacterManager.Instance.health2D.Damage(damage,cachedTransform,true);
			
		}
	}

	public void DealDamage(){
		if(!isDead){

			float randomPitch = UnityEngine.Random.Range(1.0f,1.2f);
			SoundManager.PlaySFX(hitSound,pitch:randomPitch);

			// The first idle slot plays at the player's last shot collision point. If both slots
			// are playing, no particle is shown.
			for(int i = 0; i < 2;i++){
				if(!particlesHit[i].isPlaying){
					particlesHit[i].transform.position = CharacterManager.Instance.lastShotCollisionPosition;
					particlesHit[i].Play();
					break;
				}
			}
			
			currentHP--;
			// The Hit animation is skipped while attacking, so the slam is not interrupted. Shake
			// clears the attacking flag on landing.
			if(!attacking){
				boneAnimation.Play("Hit");
			}
			boneAnimation.sharedMaterial.DOColor(GameManager.damageColor,0.25f).SetLoops(2, LoopType.Yoyo).ChangeEndValue(Color.white,true);
			
			ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;
			if(currentHP <= 0){
				Kill();				
			}else{
			boneAnimation.PlayQueued("Idle");
			
			}
			
		}
	}

	public void Kill(){
		SoundManager.PlaySFX(deathSound);
		isDead = true;
		StartCoroutine(DoDie());
	}

	IEnumerator DoDie(){

		float randomPitch = UnityEngine.Random.Range(1.0f,1.2f);
		SoundManager.PlaySFX(deathSound,pitch:randomPitch);

		projectile.DestroyPooled();

		directionChecker.SetActive(false);
		StopCoroutine(Shoot());
		boneAnimation.Play("Die");
		GameManager.Instance.DefeatBoss();
		SoundManager.SetCrossDuration(4.5f);
		SoundManager.StopMusic();
		
		yield return new WaitForSeconds(dieAnimationTime);
		Destroy(gameObject);
	}

	IEnumerator Shoot(){
		if(!isDead){
			attacking = true;
			boneAnimation.CrossFade("Attack");
			
			boneAnimation.CrossFadeQueued("Idle");
			// After a 0.4s delay the boss rises for 0.15s and falls for 0.15s. Shake runs when
			// both loops complete.
			cachedTransform.DOMoveY(cachedTransform.position.y + 1.0f,0.15f).SetEase(Ease.Linear).SetLoops(2,LoopType.Yoyo).SetDelay(0.4f).OnComplete(Shake);
			
			yield return new WaitForSeconds(0.5f);
			if(!isDead){
				// Every storm index is used exactly once per round. For example, three positions
				// might drop in the order 2, 0, 1.
				IList<int> rand = RandomPermutation(0,stormPositions.Length - 1);
				print(rand.Count);
				// The loop stops early if the boss dies between drops.
				for(int i = 0; i < stormPositions.Length && !isDead;i++){
					print(rand[i]);
					// Each drop passes a random value between -1 and 1 to GetPositionCustomX.
					Transform projectileInstance = projectile.Spawn(stormPositions[rand[i]].GetPositionCustomX(UnityEngine.Random.Range(-1.0f,1.0f)),Quaternion.Euler(Vector3.zero));
					projectileInstance.gameObject.SetActive(true);
					EnemyProjectile2D proj = projectileInstance.GetComponent<EnemyProjectile2D>();
					proj.damage = damage;
					proj.shadow.SetActive(true);

					yield return new WaitForSeconds(0.5f);
				}
			}

			yield return new WaitForSeconds(2.0f);
			StartCoroutine(Shoot());
		}
	}

	void Shake(){
		particleImpact.Play();
		CameraController.Instance.PlayShake(1.0f,8.0f,0.25f);
		attacking = false;
		// A grounded player takes damage 0.2s after impact, unless the boss died, and a player in
		// the air avoids it.
		Invoke("CheckGrounded",0.2f);
	}

	void CheckGrounded(){
		// Both the death check and the grounded check are made 0.2s after impact, when
		// CheckGrounded runs.
		if(!isDead && CharacterManager.Instance.controller.IsGrounded(CharacterManager.Instance.controller. groundedLookAhead)){
			CharacterManager.Instance.health2D.Damage(damage,cachedTransform,true);

		}
	}


	/// <summary>
	/// Each value from min to max inclusive gets a random key. SortedList orders its entries by
	/// key, so Values comes back shuffled. For example, min 0 and max 2 gives the three values 0, 1
	/// and 2 in a random order.
	/// </summary>
	public IList<int> RandomPermutation(int min, int max) {
		System.Random rnd = new System.Random();
		SortedList<int, int> sorted = new SortedList<int, int>();
		for (int i = min; i <= max; i++){
			sorted.Add(rnd.Next(), i);
		}
		return sorted.Values;
	}

}
