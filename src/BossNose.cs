/*
 * Runs a boss that walks in the direction it faces and keeps lobbing projectiles at the player in
 * an arc. Start pools two projectiles, makes two hit-particle instances and marks the boss dead
 * until ActivateBoss revives it, shows the health bar, starts the music and, two seconds later,
 * the Shoot loop. Each Shoot cycle plays the attack animation for 1.78s, fires one projectile with
 * the velocity from BallisticVel, waits 1.3 to 2.6s and starts itself again. DealDamage lowers
 * health, briefly stuns the walk and calls Kill at zero, whose DoDie clears the projectiles and
 * destroys the object after the death animation.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class BossNose : MonoBehaviour, InterfaceEnemy
{
    public int HP;    
    public int damage = 1;
	public int shotSpeed = 10;
	public float gravityScale = 0.2f;
    public float speed = 1f;
    bool isDead;
    int currentHP;
    public Transform projectile;
    private ParticleSystem[] particlesHit = new ParticleSystem[2];
    private float stunTime = 0.15f;
    public float dieAnimationTime;
    Transform cachedTransform;
    public SmoothMoves.BoneAnimation boneAnimation;
    public Transform shotPosition;
    public GameObject damageCollider;
    bool stunned;
    public GameObject directionChecker;
    public Transform particleHit;
    Rigidbody2D cachedRigidbody2D;
    bool attacking;
    public string hitSound = "hit-1";
    private string deathSound = "boss-death-nose";
	
	// Use this for initialization
	void Start ()
	{
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;
        projectile.CreatePool<Transform>(2);
        // DealDamage reuses these two hit particles in turn; each is rotated 180 degrees about y
        // and z.
        particlesHit[0] = (Instantiate(particleHit, Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 180))) as Transform).particleSystem;
        particlesHit[1] = (Instantiate(particleHit, Vector3.zero, Quaternion.Euler(new Vector3(0, 180, 180))) as Transform).particleSystem;
        currentHP = HP;

        // Dead until ActivateBoss, so contact and hits are ignored before the fight.
        isDead = true;
	}

    void ActivateBoss()
    {
        boneAnimation.Play("Walk");
        
        isDead = false;        
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();

        //START MUSIC
        SoundManager.SetCrossDuration(6f);
        SoundManager.Play(MusicFiles.Instance.musicBoss2);
        SoundManager.SetCrossDuration(0f);

        Invoke("StartShoot", 2f);        
    }

    void FixedUpdate()
    {
        if (!isDead && !stunned)
        {
            // Scale x of 1 gives a leftward velocity and -1 a rightward one; while stunned the
            // velocity is not rewritten.
            cachedRigidbody2D.velocity = new Vector2(-cachedTransform.localScale.x * speed, 0);
        }
    }


    void StartShoot()
    {
        StartCoroutine(Shoot());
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
        if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable && !isDead)
        {
            CharacterManager.Instance.health2D.Damage(damage, cachedTransform, true);
        }
    }

    public void DealDamage()
    {
        if (!isDead)
        {
            float pitch = UnityEngine.Random.Range(1f, 1.2f);
            SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch);

            // Plays the first hit particle not already playing, at the last shot's contact point;
            // if both are busy, no particle plays for this hit.
            for (int i = 0; i < 2; i++)
            {
                if (!particlesHit[i].isPlaying)
                {
                    particlesHit[i].transform.position = CharacterManager.Instance.lastShotCollisionPosition;
                    particlesHit[i].Play();
                    break;
                }
            }

            currentHP--;

            boneAnimation.mRenderer.sharedMaterial.DOColor(GameManager.damageColor, 0.25f).SetLoops(2, LoopType.Yoyo).ChangeStartValue(Color.white);
            // The Hit clip is skipped during the attack wind-up, so it does not replace the Attack
            // animation before the shot.
            if (!attacking)
            {
                boneAnimation.CrossFade("Hit");
            }

            ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;

            if (currentHP <= 0)
            {
                Kill();
				
            }
            else
            {
                // Each hit restarts the 0.15s stun, and Walk is queued to follow the Hit clip.
                stunned = true;
                CancelInvoke("StunOff");
                Invoke("StunOff", stunTime);
                boneAnimation.CrossFadeQueued("Walk");
            }
        }
    }

    public void Kill()
    {
        SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue);
        isDead = true;
        StartCoroutine(DoDie());
    }

    IEnumerator DoDie()
    {
        // Pooled projectiles are destroyed and the damage collider disabled before the death
        // animation.
        projectile.DestroyPooled<Transform>();
        damageCollider.SetActive(false);
        directionChecker.SetActive(false);
        StopCoroutine(Shoot());
        boneAnimation.CrossFade("Die");
        GameManager.Instance.DefeatBoss();

        SoundManager.SetCrossDuration(4.5f);
        SoundManager.StopMusic();

        yield return new WaitForSeconds(dieAnimationTime);
        Destroy(gameObject);
    }

    IEnumerator Shoot()
    {
        // Each cycle starts the next one, so shooting goes on until isDead is set; a death during
        // the 1.78s wind-up skips the shot.
        if (!isDead)
        {
            attacking = true;
            boneAnimation.CrossFade("Attack");
            yield return new WaitForSeconds(1.78f);
            if (!isDead)
            {
                boneAnimation.CrossFade("Walk");
                Transform projectileInstance = projectile.Spawn<Transform>(shotPosition.position, Quaternion.Euler(Vector3.zero));
                projectileInstance.gameObject.SetActive(true);
                projectileInstance.GetComponent<EnemyProjectile2D>().damage = damage;
                projectileInstance.GetComponent<Rigidbody2D>().velocity = BallisticVel();
                attacking = false;
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.3f, 2.6f));
            StartCoroutine(Shoot());
        }
    }

    void StunOff()
    {
        stunned = false;
    }

	/// <summary>
	/// Aims at 45 degrees: the horizontal direction gets an equal upward part, and the speed is the
	/// square root of the horizontal distance plus the height difference, times gravity. Example:
	/// player 4 units right and 1 up, gravity 9.81: dist becomes 5, the speed is about 7.0 and the
	/// velocity about (4.95, 4.95).
	/// </summary>
	Vector3 BallisticVel() 
	{
		Transform _player = CharacterManager.Instance.cachedTransform;
		Vector3 dir = _player.position - shotPosition.position;         // get target direction
		float h = dir.y;                                           // get height difference
		dir.y = 0;                                                // retain only the horizontal direction
		float dist = dir.magnitude ;                               // get horizontal distance
		dir.y = dist;                                              // set elevation to 45 degrees
		dist += h;                                                 // correct for different heights
		// A target far enough below that dist turns negative gets no launch speed: the shot just drops.
		float vel = Mathf.Sqrt(Mathf.Max(dist, 0) * Physics.gravity.magnitude);   // calculate velocity
		return vel * dir.normalized;                               // returns Vector velocity
	}
}
