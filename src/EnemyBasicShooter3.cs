/*
 * A stationary enemy idles and, once StartShoot is called, fires repeated bursts of three pooled
 * projectiles from three spawn points. It flashes when hit and is destroyed after a death
 * animation. Shots travel opposite to localScale.x. The Shoot coroutine restarts itself by name,
 * so StopShoot, OnDisable and DoDie can end it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class EnemyBasicShooter3 : MonoBehaviour, InterfaceEnemy
{
    public int damage = 1;
    public int HP;

    public float dieAnimationTime;
    private bool hasHitPlayer;
    private bool isDead;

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
	/// <summary>
	/// Shoot reads indices 0 to 2 of this array and of shootPowers. Both need at least three
	/// entries, and every position here must be assigned.
	/// </summary>
	public Transform[] shotPositions = new Transform[3];

    public float shotAnimationTime = 0.42f;

	public Vector2[] shootPowers = new Vector2[3];

    public GameObject gameObjectEnable;
    /// <summary>
    /// This flag is false until the first OnDisable, so the OnEnable at spawn is skipped.
    /// </summary>
    private bool started;

    public string shootSound;
    public string hitSound = "hit-1";
    public string deathSound = "monster-death-1";

    private bool attacking;

    void Awake()
    {
        cachedTransform = transform;
        // Three instances are pooled, one for each projectile in a burst.
        projectile.CreatePool(3);

        var animationInstance = (Transform)Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
        animationInstance.parent = cachedTransform;
        animationInstance.localPosition = position;
        animationInstance.localScale = new Vector3(scale, 1, 1);
        boneAnimation = animationInstance.GetComponent<BoneAnimation>();
        animationInstance.gameObject.SetActive(true);

        currentHP = HP;
    }

    void OnEnable()
    {
        if (!isDead && started)
        {
            // Re-enabling only restores the idle clip. Shooting resumes only through StartShoot.
            boneAnimation.Play("Idle");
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

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER)
		{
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

            // There is no knockback or turning here. Each hit removes one HP, and reaching 0 kills
            // the enemy.
            currentHP--;

            if (!attacking)
                boneAnimation.Play("Hit");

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
                CancelInvoke("StunOff");
                Invoke("StunOff", stunTime);
                boneAnimation.PlayQueued("Idle");
            }
        }
    }

    public void Kill()
    {
		var pitch = Random.Range(1.0f, 1.2f);
		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
			null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

        isDead = true;
		// The rigidbody is made kinematic and the colliders are disabled, so the dying body
		// neither falls nor deals contact damage.
		rigidbody2D.isKinematic = true;

        foreach (var c in GetComponents<Collider2D>())
            c.enabled = false;
        StartCoroutine(DoDie());
    }

	IEnumerator DoDie()
	{
		StopCoroutine("Shoot");
        boneAnimation.Play("Die");
		yield return new WaitForSeconds(dieAnimationTime);

        Destroy(gameObject);
    }

    void StunOff()
    {
        stunned = false;
    }

    IEnumerator Shoot()
    {
        if (!isDead)
        {
            yield return new WaitForSeconds(1f);

            attacking = true;
            boneAnimation.CrossFade("Attack");
            // The idle clip is queued after the attack clip, so the enemy returns to idle without
            // a separate call.
            boneAnimation.CrossFadeQueued("Idle");
            yield return new WaitForSeconds(shotAnimationTime);

            if (!isDead)
            {
                var pitch = Random.Range(1.0f, 1.2f);
                SoundManager.PlaySFX(shootSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
					null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

                // The three shots leave 0.1 s apart. Each uses the matching position and power,
                // with x negated by the scale. For example, power (4,1) at scale 1 gives (-4,1).
                for (var i = 0; i < 3; i++)
                {
                    Transform projectileInstance = projectile.Spawn (shotPositions[i].position, Quaternion.Euler(Vector3.zero));
                    projectileInstance.gameObject.SetActive(true);
                    projectileInstance.GetComponent<EnemyProjectile2D>().damage = damage;
                    projectileInstance.GetComponent<Rigidbody2D>().velocity = 
                        new Vector2(shootPowers[i].x * -cachedTransform.localScale.x, shootPowers[i].y);

                    yield return new WaitForSeconds(0.1f);
                }
                
                // attacking stays true for the whole burst, so hits during it do not replace the
                // attack clip with "Hit".
                attacking = false;
            }

            yield return new WaitForSeconds(Random.Range(2f, 3.6f));
            // The next cycle starts after a random 2–3.6 s pause. It is started by name so
            // StopCoroutine("Shoot") can end it.
            StartCoroutine("Shoot");
        }
    }

    public void StartShoot()
    {
        StartCoroutine("Shoot");
    }

    public void StopShoot()
    {
        StopCoroutine("Shoot");
    }
}
