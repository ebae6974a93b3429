/*
 * Runs a boss that walks toward the player, summons minions on a timer and laughs after hurting
 * the player. Start sets the static Instance, pools ten minions and marks the boss dead until
 * ActivateBoss revives it, shows the health bar, starts the music and schedules the first summon
 * two seconds later. Each summon spawns and launches one minion, stands still for 1.2s, walks for
 * 5s and repeats while fewer than five have been summoned. Touching the player starts Laugh, which
 * halts walking and the summon chain; the next hit runs StopLaugh, which leads back to walking and
 * summoning. The stopped and stunned flags gate the velocity FixedUpdate sets.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class BossLung : MonoBehaviour, InterfaceEnemy
{
    public int HP;
    public int damage = 1;
    public int shotSpeed = 10;
    public float gravityScale = 0.2f;
    public float speed = 1f;
    bool isDead;
    int currentHP;
    private ParticleSystem[] particlesHit = new ParticleSystem[2];
    public float dieAnimationTime;
    Transform cachedTransform;
    public SmoothMoves.BoneAnimation boneAnimation;
    public GameObject bodyCollider;
    private float stunTime = 0.3f;
    bool stunned;
    public GameObject directionChecker;
    public Transform particleHit;
    Rigidbody2D cachedRigidbody2D;
    public string hitSound = "hit-1";
    private string deathSound = "boss-death-lung";
    bool stopped;
    public CircleCollider2D frontCollider;
    private string currentAnimation = "Walk";
    public Transform prefabMinion;
    public Transform launchPosition;
    /// <summary>
    /// Static and never decremented here; it starts from zero when ActivateBoss starts the fight, and
    /// summoning stops at 5.
    /// </summary>
    public static int qtyClones;
    public float launchPower = 10;
    public static BossLung Instance;
    public Transform minionsMinX;
    public Transform minionsMaxX;
    bool summoning;
    bool laughing;
	
	// Use this for initialization
	void Start ()
	{
        Instance = this;
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;
        prefabMinion.CreatePool<Transform>(10);
        currentHP = HP;

        // Marked dead, so contact damage and hits are ignored until ActivateBoss clears it.
        isDead = true;
	}

    void ActivateBoss()
    {
        
        isDead = false;
        qtyClones = 0;
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();
        boneAnimation.Play("Walk");

        //START MUSIC
        SoundManager.SetCrossDuration(6f);
        SoundManager.Play(MusicFiles.Instance.musicBoss7);
        SoundManager.SetCrossDuration(0f);
        Invoke("StartSummon", 2f);        
    }

    /// <summary>
    /// Faces the player: scale x of -1 when the player is to the right, 1 otherwise. FixedUpdate
    /// and the minion launch both read this sign.
    /// </summary>
    void CheckDirection()
    {
        if (CharacterManager.Instance.cachedTransform.position.x > cachedTransform.position.x)
        {
            cachedTransform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            cachedTransform.localScale = new Vector3(1, 1, 1);            
        }
    }

    void FixedUpdate()
    {
        if (!isDead && !stunned && !stopped)
        {                        
            // Velocity is minus the facing sign times speed, so a scale of 1 walks left and -1
            // walks right.
            cachedRigidbody2D.velocity = new Vector2(-cachedTransform.localScale.x * speed, 0);
        }
    }

    void StartSummon()
    {
        StartCoroutine(SummonMinion());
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
            // Hurting the player also starts the laugh.
            StartLaugh();
        }
    }

    public void DealDamage()
    {
        if (!isDead)
        {
            float pitch = UnityEngine.Random.Range(1f, 1.2f);
            SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch);

            currentHP--;
			boneAnimation.mRenderer.sharedMaterial.DOColor(GameManager.damageColor, 0.25f).SetLoops(2, LoopType.Yoyo).ChangeStartValue(Color.white);
            boneAnimation.CrossFade("Hit");

            ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;

            if (currentHP <= 0)
            {
                Kill();
                
            }
            else
            {              
                // CancelInvoke first, so each hit restarts the 0.3s stun instead of an earlier
                // StunOff ending it; hits at 0s and 0.2s keep the boss stunned until 0.5s.
                stunned = true;
                CancelInvoke("StunOff");
				Invoke("StunOff", stunTime);

                // A hit during the laugh ends it; otherwise the animation in use is queued after
                // the Hit clip.
                if (laughing)
                {
                    StartCoroutine(StopLaugh());
                }
                else
                {
                    boneAnimation.CrossFadeQueued(currentAnimation);
                }	               
            }
        }
    }

    public void Kill()
    {
        // The guard keeps a second Kill from replaying the sound and DoDie.
        if (!isDead)
        {
            SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue);
            isDead = true;
            StartCoroutine(DoDie());
        }
    }

    IEnumerator DoDie()
    {
        CancelInvoke("LaughSound");
        StopCoroutine(SummonMinion());
        StopCoroutine(Laugh());
        bodyCollider.SetActive(false);        
        directionChecker.SetActive(false);
        boneAnimation.CrossFade("Die");
        GameManager.Instance.DefeatBoss();

        SoundManager.SetCrossDuration(4.5f);
        SoundManager.StopMusic();

        yield return new WaitForSeconds(dieAnimationTime);
        // After the death animation time the object is deactivated, not destroyed.
        gameObject.SetActive(false);
    }

    IEnumerator SummonMinion()
    {
        if (!isDead)
        {
            summoning = true;
            directionChecker.SetActive(false);
            stopped = true;
            boneAnimation.CrossFade("Attack");	        
			Transform clone = prefabMinion.Spawn<Transform>(launchPosition.position, Quaternion.identity);
			EnemyMinionLungBoss cloneInstance = clone.GetComponent<EnemyMinionLungBoss>();
			cloneInstance.StartClone();
			cloneInstance.minX = minionsMinX.position.x;
			cloneInstance.maxX = minionsMaxX.position.x;
			// The minion is launched toward the side the boss faces, and qtyClones counts it
			// against the limit of five summons.
			cloneInstance.Launch(-(int)cachedTransform.localScale.x);
			qtyClones++;
	        
        }
        yield return new WaitForSeconds(1.2f);
        if (!isDead)
        {
            directionChecker.SetActive(true);
            CheckDirection();
            stopped = false;

            boneAnimation.CrossFade("Walk");
            currentAnimation = "Walk";
        }
        // Cleared after the 1.2s pause even if the boss died during it.
        summoning = false;
        yield return new WaitForSeconds(5);

        

        if (!isDead)
        {
            if(!isDead && qtyClones < 5)
            {
            
                    StartCoroutine(SummonMinion());
            }
            
        }
    }

    public void StartLaugh()
    {
        if (!laughing)
        {
            // Stopping every coroutine cancels the summon chain and any StopLaugh in progress, so
            // the boss stays laughing until a hit starts StopLaugh.
            StopAllCoroutines();
            StartCoroutine(Laugh());
        }
    }

    private IEnumerator Laugh()
    {
        if (!isDead)
        {
            laughing = true;
            stopped = true;
            frontCollider.enabled = false;
            boneAnimation.CrossFade("IdleToLaugh");
            directionChecker.SetActive(false);
            // Laugh sounds start 0.7s in and repeat every 0.68s until StopLaugh or DoDie cancels
            // them.
            InvokeRepeating("LaughSound", 0.7f, 0.68f);
        }
        yield return new WaitForSeconds(0.6f);
        if (!isDead)
        {
            boneAnimation.CrossFade("Laugh");
            currentAnimation = "Laugh";
        }
    }

    void LaughSound()
    {
        float pitch = UnityEngine.Random.Range(0.92f, 1f);
        // The integer Random.Range excludes its upper bound, so one of laugh-1 to laugh-4 plays.
        SoundManager.PlaySFX("laugh-" + UnityEngine.Random.Range(1, 5), false, 0f, float.MaxValue, pitch);
    }

    /// <summary>
    /// Winds down in steps: after 0.3s LaughToIdle, after 0.6s more Idle with the front collider
    /// back on, after 1.8s more walking toward the player, then 3s later another summon if fewer
    /// than five have been made.
    /// </summary>
    private IEnumerator StopLaugh()
    {
        laughing = false;
        CancelInvoke("LaughSound");
        yield return new WaitForSeconds(0.3f);
        if (!isDead)
        {
            boneAnimation.CrossFade("LaughToIdle");
        }
        yield return new WaitForSeconds(0.6f);
        if (!isDead)
        {
            boneAnimation.CrossFade("Idle");
            frontCollider.enabled = true;
            currentAnimation = "Idle";
        }
        yield return new WaitForSeconds(1.8f);
        if (!isDead)
        {
            currentAnimation = "Walk";
            CheckDirection();
            boneAnimation.CrossFade("Walk");
            stopped = false;
            directionChecker.SetActive(true);
        }
        yield return new WaitForSeconds(3);
        if (!isDead && qtyClones < 5)
        {
            StartCoroutine(SummonMinion());
        }
    }

    void StunOff()
    {
        stunned = false;
    }
}
