/*
 * Runs a boss whose head keeps bursting up out of the ground under the player, arcing sideways and
 * diving back in until its hit points run out. ActivateBoss shows the health bar and starts the
 * music, then after three seconds DelayEmerge starts the Emerge coroutine. Emerge tweens the head
 * up and sets a delayed Fall tween; the start of that tween calls StartedFall, and its end calls
 * Reset, which sends the head back below its start point and schedules the next DelayEmerge.
 * DealDamage counts hits down and calls Kill at zero. Death finishes at once when the head is not
 * rising; otherwise CheckDie finishes it through CompleteDie once the fall begins, and dieComplete
 * keeps the ending from running twice.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class BossIntestine : MonoBehaviour, InterfaceEnemy
{
    public int HP;
    public int damage = 1;
    public float speed = 1f;
    /// <summary>
    /// Set by Kill; it stops contact damage, further hits and new emerges.
    /// </summary>
    bool isDead;
    int currentHP;
    private ParticleSystem[] particlesHit = new ParticleSystem[2];
    private ParticleSystem[] particlesHitAttacking = new ParticleSystem[2];
    public float dieAnimationTime;
    Transform cachedTransform;
    public SpriteRenderer[] sprites;
    public Transform particleHit;
    public Transform particleHitAttacking;
    Rigidbody2D cachedRigidbody2D;
    public ParticleSystem particleImpact;
    public Transform transformParticleImpact;
    int currentEmergePosition;
    public Transform bossHead;
    public int[] moveDistances;
    int direction = 1;
    public CircleCollider2D circleColliderHead;
    public Transform particlesTransform;
    public ParticleSystem particleMiningGround;
    public ParticleSystem particleMiningGroundSplash;
    public GameObject[] bodyParts;
    public Rigidbody2D[] bodyPartsRigidbody;
    public Collider2D[] bodyPartsCollider;
    public CheckTeniaCollision[] bodyPartsCheckTeniaCollision;
    bool attacking;
    public string hitSound = "hit-1";
    private string deathSound = "boss-death-intestine";
    int moveDistance;
    int moveDirection = 1;
    public Transform minX;    
    public Transform maxX;
    /// <summary>
    /// True from 0.6s into Emerge until the Fall tween starts; Kill only ends the fight at once
    /// while this is false.
    /// </summary>
    bool emerging;
    float timeFallShake = 0.7f;
    /// <summary>
    /// Set by DoDie and by CheckDie, so the ending runs once even if both death paths fire.
    /// </summary>
    bool dieComplete;

    public float duration = 2f;
    public float speedShake = 9f;

    public float mag = 0.08f;
    public float timeSplash = 0.75f;
    public float timeFall = 1f;
    bool startMoveX;
    public Transform startPosition;
	
	// Use this for initialization
	void Start ()
	{
		cachedRigidbody2D = rigidbody2D;
		cachedTransform = transform;

        // Health is refilled here, so the bar ratio in DealDamage starts at 1.
        currentHP = HP;
	}

    void ActivateBoss()
    {	    
		ScreenManager.Instance.screenIngame.EnableBossHealthBar();
		// Only the first emerge waits here; every later one is scheduled by EmergeAgain.
		Invoke ("DelayEmerge", 3f);	

        //START MUSIC
        SoundManager.SetCrossDuration(6f);
        SoundManager.Play(MusicFiles.Instance.musicBoss5);
        SoundManager.SetCrossDuration(0f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        CheckTrigger(other);
    }
    /// <summary>
    /// Handled on Stay too, so a player who stays in contact is hit again as soon as
    /// invulnerability wears off.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        CheckTrigger(other);
    }

    public void CheckTrigger(Collider2D other)
    {
        if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !CharacterManager.Instance.health2D.IsInvulnerable && !isDead)
        {
            CharacterManager.Instance.health2D.Damage(damage, bossHead, true);    
        }
    }

    public void DealDamage()
    {
        if (!isDead)
        {
            float pitch = UnityEngine.Random.Range(1f, 1.2f);
            SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch);

            for (int i = 0; i < sprites.Length; i++)
            {
                // Each sprite flashes to the damage colour and back; two yoyo loops of 0.25s take
                // half a second.
                sprites[i].DOColor(GameManager.damageColor, 0.25f).SetLoops(2, LoopType.Yoyo).ChangeStartValue(Color.white);
            }

            currentHP--;

            // Example: with HP 20, the fifth hit leaves 15 and sets the bar to 0.75.
            ScreenManager.Instance.screenIngame.bossHealthBar.value = (float)currentHP / HP;

            if (currentHP <= 0)
            {
                Kill();

            }
        }
    }

    public void Kill()
    {
        
        // isDead is set first, so Emerge, DelayEmerge and CheckDie see it even when the rest of
        // this method is skipped.
        isDead = true;
   

        // While the head is rising the tweens keep running; CheckDie, invoked from StartedFall,
        // finishes the death once the fall starts.
        if (!emerging)
        {
            SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue);
            StopCoroutine("Emerge");
            DOTween.Pause("Fall");
            DOTween.Pause("Rotate");
            DOTween.Pause("MoveX");
            // Parts above the floor get solid colliders and gravity so they drop; parts still in
            // the floor are frozen as kinematic. Every part moves to layer 0.
            for (int i = 0; i < bodyParts.Length; i++)
            {
                if (!bodyPartsCheckTeniaCollision[i].insideFloor)
                {
                    bodyPartsCollider[i].isTrigger = false;                    
                    bodyPartsRigidbody[i].gravityScale = 3;                    
                }
                else
                {
                    bodyPartsRigidbody[i].velocity = Vector2.zero;
                    bodyPartsRigidbody[i].isKinematic = true;
                }
                bodyParts[i].layer = 0;
            }

            StartCoroutine(DoDie());
        }
    }

    IEnumerator DoDie()
    {
        // Pending particle invokes and any running Emerge are cancelled, so nothing restarts the
        // attack after death.
        CancelInvoke("PlayParticleFall");
        CancelInvoke("PlayParticleSplash");
        StopCoroutine("Emerge");
        dieComplete = true;
        
        // The head is handed to physics, with rotation unlocked, only when it is above the floor;
        // otherwise it stays where it is.
        if (!bodyPartsCheckTeniaCollision[0].insideFloor)
        {
            circleColliderHead.isTrigger = false;
            bodyPartsRigidbody[0].fixedAngle = false;
            bodyPartsRigidbody[0].isKinematic = false;
        }
        
        GameManager.Instance.DefeatBoss();

        SoundManager.SetCrossDuration(4.5f);
        SoundManager.StopMusic();

        yield return new WaitForSeconds(0.0f);
    }

    void CheckDie()
    {
        // Runs only when Kill came during the rise; the immediate path in Kill has already set
        // dieComplete through DoDie.
        if (isDead && !dieComplete)
        {
            dieComplete = true;
            CompleteDie();
        }
       
    }
    /// <summary>
    /// Unlike the path in Kill, every part gets gravity scale 3 here, and the head gets a downward
    /// push of 20 before DoDie runs.
    /// </summary>
    void CompleteDie()
    {
        SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue);
        DOTween.Pause("Fall");
        DOTween.Pause("Rotate");
        DOTween.Pause("MoveX");
        for (int i = 0; i < bodyParts.Length; i++)
        {

            if (!bodyPartsCheckTeniaCollision[i].insideFloor)
            {
                bodyPartsCollider[i].isTrigger = false;
            }
            else
            {
                bodyPartsRigidbody[i].velocity = Vector2.zero;
                bodyPartsRigidbody[i].isKinematic = true;
            }
            
            bodyParts[i].layer = 0;
            bodyPartsRigidbody[i].gravityScale = 3;
        }

        bodyPartsRigidbody[0].gravityScale = 3;
        bodyPartsRigidbody[0].AddForce(Vector2.up * -20);
        StartCoroutine(DoDie());
    }

    void StartedFall()
    {
        // CheckDie runs 0.25s after the fall starts, and emerging is cleared now, so any Kill from
        // here on takes the immediate path.
        Invoke("CheckDie", 0.25f);
        emerging = false;
        Invoke("FallShake", timeFallShake);
    }

    void FallShake()
    {
        CameraController.Instance.PlayShake(0.65f, 15f, 0.08f);        
    }

    void PlayParticleSplash()
    {
        particleMiningGround.Stop();
        particleMiningGroundSplash.Play();        
    }

    void PlayParticleFall()
    {
        particleMiningGroundSplash.Play();
    }

    private IEnumerator Emerge()
    {
        if (!isDead)
        {
            startMoveX = false;
            if (!isDead)
            {
                Invoke("PlayParticleSplash", timeSplash);
                CameraController.Instance.PlayShake(2f, 15f, 0.065f);                
                // The head surfaces at the player's x, clamped between minX and maxX, and the
                // ground particles sit at that same x.
                float xDest = Mathf.Clamp(CharacterManager.Instance.cachedTransform.position.x, minX.position.x, maxX.position.x);

                bossHead.DOLocalMove(new Vector3(xDest, startPosition.localPosition.y, 0), 0.5f);
                particlesTransform.position = new Vector2(xDest, -39);
                particleMiningGround.Play();

                yield return new WaitForSeconds(0.6f);
                emerging = true;

                // Both tweens are created now: the rise covers 22 units in 2s, and the fall,
                // delayed 2s, heads to 6 below the height read here, before the rise.
                bossHead.DOLocalMoveY(bossHead.position.y + 22, 2).SetId("Emerge");
                bossHead.DOLocalMoveY(bossHead.position.y - 6, 2).SetDelay(2).OnComplete(Reset).OnStart(StartedFall).SetId("Fall");
                attacking = true;
                // The sideways arc starts 1.333s after the rise begins and also lasts 1.333s.
                yield return new WaitForSeconds(1.333f);
                startMoveX = true;
                // The target is 3.5 units past the player in the direction of travel, then pushed
                // out to at least 5 units from the head.
                moveDirection = bossHead.position.x < CharacterManager.Instance.cachedTransform.position.x ? 1 : -1;
                float destination = CharacterManager.Instance.cachedTransform.position.x + (moveDirection * 3.5f);
                
               
                print("DISTANCIA" + Math.Abs(destination - bossHead.position.x));
                if (Math.Abs(destination-bossHead.position.x) < 5)
                {
                    print("Distance entre destino e boss é menor q 5");
                    destination = bossHead.position.x + moveDirection * 5;
                    
                }
                print("DESTINATION: " + destination);

                // Near an edge the head stops at the bound if that still leaves 5 units of travel;
                // otherwise it turns and moves 5 units back. Example: head at 10, player at 12,
                // maxX at 14: the destination 15.5 passes maxX and only 4 units remain, so it
                // becomes 5 and the direction flips to -1.
                if (moveDirection == 1)
                {
                    if (destination > maxX.position.x)
                    {
                        if (Math.Abs(maxX.position.x - bossHead.position.x) >= 5)
                        {
                            destination = maxX.position.x;                            
                        }
                        else
                        {
                            destination = bossHead.position.x - 5;
                            moveDirection = -1;
                        }                        
                    }
                }
                else
                {
                    if (destination < minX.position.x)
                    {
                        if (Math.Abs(bossHead.position.x - minX.position.x) >= 5)
                        {
                            destination = minX.position.x;                            
                        }
                        else
                        {
                            destination = bossHead.position.x + 5;
                            moveDirection = 1;
                        }                        
                    }
                }

                // Half a turn, its sign opposite the direction of travel.
                bossHead.DOLocalRotate(new Vector3(0, 0, -moveDirection * 180), 1.333f).SetId("Rotate");
                bossHead.DOLocalMoveX(destination, 1.333f).SetId("MoveX");                
                particlesTransform.position = new Vector2(destination, -39);

                Invoke("PlayParticleFall", timeFall);
            }
        }
    }
    /// <summary>
    /// Called when the fall tween finishes: moves the head to 15 below the start position over 1s,
    /// clears its rotation, then chains EmergeAgain.
    /// </summary>
    void Reset()
    {
        bossHead.DOLocalMove(new Vector3(startPosition.localPosition.x, startPosition.localPosition.y-15, 0), 1).OnComplete(EmergeAgain);
        bossHead.localEulerAngles = Vector3.zero;
    }

    void EmergeAgain()
    {
        Invoke("DelayEmerge", UnityEngine.Random.Range(1f, 3f));
    }

    void DelayEmerge()
    {
        if (!isDead)
        {
            // Started by name, so Kill and DoDie can stop it with StopCoroutine("Emerge"); after
            // death nothing starts, which ends the loop.
            StartCoroutine("Emerge");
        }
    }
}
