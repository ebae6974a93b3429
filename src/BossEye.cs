/*
 * Runs a stationary boss that, once activated, fires pooled projectiles at the player in a
 * repeating coroutine. Each round plays Attack, waits 1.71s and spawns a projectile at
 * shotPosition moving toward the player at shotSpeed. It also aims and plays the laser emission,
 * then waits 2 to 3.6s before starting the next round. Hits lower the health bar, and death fades
 * the material and destroys the object.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using DG.Tweening;
public class BossEye : MonoBehaviour,InterfaceEnemy {
	public int HP;
	bool isDead;
	int currentHP;
	public Transform projectile;
	public int damage = 1;
	public float dieAnimationTime;
	Transform cachedTransform;
	public BoneAnimation boneAnimation;
	public Transform shotPosition;
	public GameObject directionChecker;
	public ParticleSystem emissionLaser;
	public int shotSpeed = 10;
	public string hitSound = "hit-1";
	string deathSound = "boss-death-eye";
	// Use this for initialization
	void Start () {
		cachedTransform = transform;
		projectile.CreatePool();
		currentHP = HP;
		// DealDamage tints the shared material, so it is set back to white when the boss starts.
		boneAnimation.mRenderer.sharedMaterial.color = Color.white;
	}


	void ActivateBoss(){
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();
		boneAnimation.Play("Idle");
		Invoke("StartShoot",1.0f);
		SoundManager.SetCrossDuration(6.0f);
		SoundManager.Play(MusicFiles.Instance.musicBoss1,true);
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

			float randomPitch = Random.Range(1.0f,1.2f);
			SoundManager.PlaySFX(hitSound,pitch:randomPitch);

			currentHP--;
			boneAnimation.Play("Hit");
			boneAnimation.sharedMaterial.DOColor(GameManager.damageColor,0.25f).SetLoops(2, LoopType.Yoyo).ChangeEndValue(Color.white,true);
			// The bar is updated before Kill, so it reaches zero on the final hit.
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
		directionChecker.SetActive(false);
		StopCoroutine(Shoot());
		boneAnimation.Play("Die");
		boneAnimation.sharedMaterial.DOFade(0.0f,1.0f).SetDelay(0.2f);
		GameManager.Instance.DefeatBoss();
		SoundManager.SetCrossDuration(4.5f);
		SoundManager.StopMusic();

		yield return new WaitForSeconds(dieAnimationTime);
		Destroy(gameObject);
	}

	IEnumerator Shoot(){
		if(!isDead){
			boneAnimation.Play("Attack");

			yield return new WaitForSeconds(1.71f);
			// The boss can die during the 1.71s wind-up, so isDead is checked again before firing.
			if(!isDead){
				Transform projectileInstance = projectile.Spawn(shotPosition.position,Quaternion.Euler(Vector3.zero));
				projectileInstance.gameObject.SetActive(true);
				projectileInstance.GetComponent<EnemyProjectile2D>().damage = damage;
				// Normalising the vector from muzzle to player makes the shot speed equal
				// shotSpeed at any distance.
				Vector2 dir = CharacterManager.Instance.cachedTransform.position - shotPosition.position;
				projectileInstance.GetComponent<Rigidbody2D>().velocity = dir.normalized * shotSpeed;

				emissionLaser.transform.position = shotPosition.position;

				projectileInstance.FaceObject(CharacterManager.Instance.cachedTransform.position,Extensions.FacingDirection.LEFT);
				// The laser's rotation comes from the projectile's z angle after it faces the
				// player.
				emissionLaser.transform.localEulerAngles = new Vector3(-projectileInstance.localEulerAngles.z,90,-90);
				emissionLaser.Play();
			}
			
			yield return new WaitForSeconds(Random.Range(2.0f,3.6f));
			// Each round starts the next one as a new coroutine, and the chain ends once isDead is
			// true at the start of a round.
			StartCoroutine(Shoot());
		}
	}

}
