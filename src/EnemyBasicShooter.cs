/*
 * A patrolling enemy walks back and forth between minX and maxX, fires pooled projectiles on a
 * timer, flashes and is briefly stunned when hit, and is destroyed after a death animation.
 * FixedUpdate turns the direction sign in velocity into rigidbody motion, and localScale.x mirrors
 * the facing. The Shoot coroutine restarts itself by name, so StopShoot, OnDisable and DoDie can
 * end the cycle with StopCoroutine("Shoot"). StartShoot stops the patrol by setting velocity to 0
 * and keeps the facing in lastVelocity, which the shots use. StopShoot puts lastVelocity back into
 * velocity.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class EnemyBasicShooter : MonoBehaviour, InterfaceEnemy
{
    public int damage = 1;
    public int HP;

    public float maxX, minX;

    public float dieAnimationTime;
    public float speed;
	/// <summary>
	/// Direction sign that FixedUpdate multiplies by speed. It is ±1 while patrolling, and 0 while
	/// halted by StartShoot or after DoDie.
	/// </summary>
	private float velocity = 1f;
    private bool hasHitPlayer;
    private bool isDead;

	/// <summary>
	/// Seconds after a non-lethal hit during which FixedUpdate stops setting the rigidbody
	/// velocity.
	/// </summary>
	private float stunTime = 0.15f;
    private int currentHP;

    private BoneAnimation boneAnimation;
    public Transform animationPrefab;
    public Vector3 position;

    private bool stunned;

    private Transform cachedTransform;
    public int scale = 1;

    // Shoot

    public Transform projectile;
    public Transform shotPosition;
    public Vector2 shootPower;

    public float shotAnimationTime = 0.42f;

    public string walkAnimation;

    public bool startShooting;

	private Rigidbody2D cachedRigidbody2D;

    public bool customCollider;
	private GameObject damageCollider;

	public GameObject floorCollider;

	public ParticleSystem particleExplosion;
	private Transform explosionPosition;

	public GameObject gameObjectEnable;
    /// <summary>
    /// Stays false until the first OnDisable, so the OnEnable that comes with spawning does
    /// nothing. Only later re-enables resume the walk animation and the shooting.
    /// </summary>
    private bool started;

    public string shootSound;
    public string hitSound = "hit-1";
    public string deathSound = "monster-death-1";

    private bool attacking;

    /// <summary>
    /// Horizontal sign for projectiles. StartShoot and OnEnable set it, and StopShoot restores
    /// velocity from it.
    /// </summary>
    private float lastVelocity;

    void OnEnable()
    {
        if (!isDead && started)
        {
            boneAnimation.Play(walkAnimation);

            if (startShooting)
            {
                // A scale x of 1 faces left and -1 faces right, so negating it gives the
                // direction. For example, scale -1 gives lastVelocity 1, and shots go right.
                lastVelocity = -cachedTransform.localScale.x;

                StartCoroutine("Shoot");
            }
        }
    }

    void OnDisable()
    {
        if (started)
        {
            StopCoroutine("Shoot");
        }

        started = true;
    }

    void Awake()
    {
		cachedRigidbody2D = gameObject.GetComponent<Rigidbody2D>();

        cachedTransform = transform;
		// Two projectile instances are pre-created for Spawn to reuse.
		projectile.CreatePool(2);

        // The bone animation is created as a child, offset by position and mirrored by scale, so
        // it follows this object's movement and flips.
        var animationInstance = (Transform)Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
        animationInstance.parent = cachedTransform;
        animationInstance.localPosition = position;
        animationInstance.localScale = new Vector3(scale, 1, 1);
        boneAnimation = animationInstance.GetComponent<BoneAnimation>();
        animationInstance.gameObject.SetActive(true);

        if (customCollider)
        {
			// With customCollider set, the animation needs a "Body" bone with a "Damage Collider"
			// child. That child's CustomEnemyCollider is pointed back at this enemy.
			damageCollider = boneAnimation.GetBoneTransform("Body").FindChild("Damage Collider").gameObject;
			damageCollider.GetComponent<CustomEnemyCollider>().enemy = cachedTransform;
        }

		if (particleExplosion != null)
		{
			explosionPosition = boneAnimation.GetBoneTransform("Body").FindChild("Explosion Position");
			// The explosion is unparented, so Destroy on this object does not take it along, and
			// it keeps unit scale whichever way the enemy faces.
			particleExplosion.transform.parent = null;
			particleExplosion.transform.localScale = Vector3.one;
		}

        currentHP = HP;

        // A stationary enemy whose walk clip is "Walk" plays that clip at 0.35 speed.
        if (speed == 0 && walkAnimation == "Walk")
            boneAnimation["Walk"].speed = 0.35f;
    }

    void FixedUpdate()
    {
        // A speed of 0 means this never sets the rigidbody velocity, so the enemy stays put.
        if (speed > 0 && !isDead && !stunned)
        {
			cachedRigidbody2D.velocity = new Vector2(velocity * speed, 0);

            // It turns only when past a bound and still heading outward, so it flips once rather
            // than every step. Example: with minX -3, x -3.1 and velocity -1, velocity becomes 1
            // and scale becomes (-1,1,1). On the next step x is still below -3, but velocity is
            // positive, so nothing changes.
            if (cachedTransform.localPosition.x < minX && velocity < 0 || cachedTransform.localPosition.x > maxX && velocity > 0f)
            {
                velocity = velocity * (-1);
                if (velocity > 0)
					cachedTransform.localScale = new Vector3(-1, 1, 1);
                else if (velocity < 0)
					cachedTransform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER)
		{
            // Only the player's body takes contact damage. The Stay handler repeats the
            // call every physics step while overlapping.
            CharacterManager.Instance.health2D.Damage(damage, cachedTransform, true);
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER)
		{
            CharacterManager.Instance.health2D.Damage(damage, cachedTransform, true);
			
		}
	}

    public void CheckTrigger(Collider2D other)
    {

    }

    public void DealDamage()
    {
        if (!isDead)
        {
            var pitch = Random.Range(1.0f, 1.2f);
            SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
				null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

            currentHP--;

            // A hit does not interrupt the attack clip.
            if (!attacking)
                boneAnimation.Play("Hit");

			// Tweens the mesh colour from white to damageColor over 0.25 s, then back, over two
			// yoyo loops. The flash ends white after 0.5 s.
			DOTween.To(
				() => boneAnimation.mMeshColor,
				x => boneAnimation.mMeshColor = x,
				GameManager.damageColor, 0.25f)
			.ChangeStartValue(Color.white)
			.SetLoops(2, LoopType.Yoyo).SetId("hit");

            if (currentHP <= 0)
                Kill();
            else
            {
                stunned = true;
                // Cancelling first restarts the timer, so repeated hits keep the enemy stunned
                // until stunTime after the last hit.
                CancelInvoke("StunOff");
                Invoke("StunOff", stunTime);
                boneAnimation.PlayQueued(walkAnimation);
            }
        }
    }

    public void Kill()
    {
		// With a particle explosion, the death sound is delayed 0.53 s along with the burst.
		// Without one, it plays at once.
		if (particleExplosion != null)
		{
			Invoke("Explode", 0.53f);
		}
		else
		{
			var pitch = Random.Range(1.0f, 1.2f);
			SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
				null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
		}

		// Kill needs gameObjectEnable assigned, since it is used without a null check.
		gameObjectEnable.SetActive(false);

        isDead = true;
		// The rigidbody is made kinematic and every collider is disabled, so the corpse neither
		// falls nor hurts the player during the die animation.
		rigidbody2D.isKinematic = true;

        if (customCollider)
            damageCollider.SetActive(false);

		if (floorCollider != null)
			floorCollider.SetActive(false);

        foreach (var c in GetComponents<Collider2D>())
            c.enabled = false;
        StartCoroutine(DoDie());
    }

	void Explode()
	{
		var pitch = Random.Range(1.0f, 1.2f);

		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
			null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

		// Kill starts DoDie straight away, and DoDie zeroes velocity before its first yield. By
		// the time this runs 0.53 s later, the value passed is 0.
		particleExplosion.transform.position = explosionPosition.GetPositionCustomX(0.5f * velocity);
		particleExplosion.Play();
	}
	
	IEnumerator DoDie()
	{
        velocity = 0f;
		StopCoroutine("Shoot");
        boneAnimation.Play("Die");
		yield return new WaitForSeconds(dieAnimationTime);

        Destroy(gameObject);
    }

    void StunOff()
    {
        stunned = false;

        if (speed > 0)
        {
            // When the stun ends, a walking enemy turns toward the player. A player to the left
            // sets velocity -1 and scale 1; a player to the right sets velocity 1 and scale -1.
            // Only an exact ±1 is flipped, so an enemy halted at 0 stays halted.
            if (CharacterManager.Instance.cachedTransform.localPosition.x < cachedTransform.localPosition.x)
            {
                if (velocity == 1)
                {
                    velocity = -1;
					cachedTransform.localScale = new Vector3(1, 1, 1);
                }
            }
            else if (velocity == -1)
            {
                velocity = 1;
				cachedTransform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }

    IEnumerator Shoot()
    {
        // One cycle is a 1 s wait, the attack crossfade, a wait of shotAnimationTime, the shot,
        // and a random 2–3.6 s pause. isDead is checked again after the wind-up in case the enemy
        // died during it.
        if (!isDead)
        {
            yield return new WaitForSeconds(1f);

            attacking = true;
            boneAnimation.CrossFade("Attack");
            yield return new WaitForSeconds(shotAnimationTime);

            if (!isDead)
            {
                Transform projectileInstance = projectile.Spawn (shotPosition.position, Quaternion.Euler(Vector3.zero));
                projectileInstance.gameObject.SetActive(true);

                projectileInstance.GetComponent<EnemyProjectile2D>().damage = damage;

                // For example, shootPower (5,2) with lastVelocity -1 gives the projectile a
                // velocity of (-5,2).
                projectileInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(shootPower.x * lastVelocity, shootPower.y);

                attacking = false;

                var pitch = Random.Range(1.0f, 1.2f);
                SoundManager.PlaySFX(shootSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
					null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

                boneAnimation.CrossFadeQueued(walkAnimation);
            }

            yield return new WaitForSeconds(Random.Range(2f, 3.6f));
            // Restarting by name keeps the next cycle stoppable with StopCoroutine("Shoot").
            StartCoroutine("Shoot");
        }
    }

    public void StartShoot()
    {
        // The enemy faces the player, stores that direction for the shots, and zeroes velocity so
        // FixedUpdate holds it still while it shoots.
        if (CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x)
        {
            cachedTransform.localScale = new Vector3(1, 1, 1);
            velocity = -1f;
        }
        else
        {
			cachedTransform.localScale = new Vector3(-1, 1, 1);
            velocity = 1f;
        }

        lastVelocity = velocity;
        velocity = 0f;
        StartCoroutine("Shoot");
    }

    public void StopShoot()
    {
        velocity = lastVelocity;
        StopCoroutine("Shoot");
    }
}
