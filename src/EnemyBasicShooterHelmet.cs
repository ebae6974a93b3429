/*
 * A stationary helmeted enemy cycles through shooting, hiding and reappearing. It loses HP only
 * when it is visible and struck from behind; any other hit plays a ricochet and may turn it
 * around. velocity holds its facing as ±1, taken from localScale.x in Awake. It sets both the
 * projectile direction and which side counts as behind. The ShootAndHide coroutine runs the cycle,
 * restarting itself by name so OnDisable and DoDie can stop it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class EnemyBasicShooterHelmet : MonoBehaviour, InterfaceEnemy
{
    public int damage = 1;
    public int HP;

    public float dieAnimationTime;
    private bool hasHitPlayer;
    private bool isDead;

    private int currentHP;

    private BoneAnimation boneAnimation;
    public Transform animationPrefab;
    public Vector3 position;

    private Transform cachedTransform;
	private float velocity = 1f;
    public int scale = 1;

    // Shoot

    public Transform projectile;
    public Transform shotPosition;
    public Vector2 shootPower;

    public float shotAnimationTime = 0.42f;

	public GameObject gameObjectEnable;
    private bool started;

    public string shootSound;
    public string hitSound = "hit-1";
    public string deathSound = "monster-death-1";
	public string ricocheteSound = "hit-hard-1";

    private bool attacking;
    /// <summary>
    /// This flag is true from the Hide crossfade until a random delay after Appear. While it is
    /// true, every hit ricochets.
    /// </summary>
    private bool hide;

    void OnEnable()
    {
        if (!isDead && started)
        {
            boneAnimation.Play("Idle");
            hide = false;

            // On re-enable, hide is cleared and the cycle restarts from its beginning.
            StartCoroutine("ShootAndHide");
        }
    }

    void OnDisable()
    {
        if (started)
        {
			StopCoroutine("ShootAndHide");

        }

        started = true;
    }

    void Awake()
    {
        cachedTransform = transform;
        projectile.CreatePool(2);

        var animationInstance = (Transform)Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
        animationInstance.parent = cachedTransform;
        animationInstance.localPosition = position;
        animationInstance.localScale = new Vector3(scale, 1, 1);
        boneAnimation = animationInstance.GetComponent<BoneAnimation>();
        animationInstance.gameObject.SetActive(true);

		// DealDamage compares this value with exactly 1, so any other value is treated as facing
		// the -1 way.
		velocity = cachedTransform.localScale.x;
        currentHP = HP;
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
			// With velocity 1, a player at or to the right counts as behind. With -1, a player at
			// or to the left counts. Equal x counts as behind in both cases.
			var hitFromBehind = velocity == 1 ?
				CharacterManager.Instance.cachedTransform.position.x >= cachedTransform.position.x :
				CharacterManager.Instance.cachedTransform.position.x <= cachedTransform.position.x;


			if (!hide && hitFromBehind)
			{
				var pitch = Random.Range(1.0f, 1.2f);
				SoundManager.PlaySFX(hitSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
					null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
				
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
					// Unlike the basic shooter, a hit here does not stun the enemy.
					boneAnimation.PlayQueued("Idle");
                }
			} 
			else 
			{
				var pitch = Random.Range(1f, 1.15f);
				SoundManager.PlaySFX(ricocheteSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
					null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

				CharacterManager.Instance.Ricochete((int)velocity);

				// A frontal hit turns the enemy around. For example, with velocity 1 and the
				// player to the left, velocity becomes -1 and scale becomes (-1,1,1). A repeat hit
				// from the same side then counts as from behind and removes HP.
				if (!hitFromBehind)
				{
					velocity = -velocity;
					cachedTransform.localScale = new Vector3(velocity, 1, 1);
				}
			}
        }
    }

    public void Kill()
    {
		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, float.MaxValue, Vector3.zero,
			null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

        gameObjectEnable.SetActive(false);

        isDead = true;
        rigidbody2D.isKinematic = true;

        foreach (var c in GetComponents<Collider2D>())
            c.enabled = false;
        StartCoroutine(DoDie());
    }

    IEnumerator DoDie()
    {
        // Zeroing velocity stops later DealDamage calls from flipping the enemy.
        velocity = 0f;
        StopCoroutine("ShootAndHide");
        boneAnimation.Play("Die");
        yield return new WaitForSeconds(dieAnimationTime);

        Destroy(gameObject);
    }

    IEnumerator ShootAndHide()
    {
        if (!isDead)
        {
            // One cycle runs 2 s, the attack, shotAnimationTime, the shot, 1.5 s, hiding for 4 s,
            // Appear, then a random 0.5–1.3 s wait.
            yield return new WaitForSeconds(2f);

            attacking = true;
			boneAnimation.CrossFade("Attack");
            yield return new WaitForSeconds(shotAnimationTime);

            if (!isDead)
            {
                Transform projectileInstance = projectile.Spawn (shotPosition.position, Quaternion.Euler(Vector3.zero));
                projectileInstance.gameObject.SetActive(true);

                projectileInstance.GetComponent<EnemyProjectile2D>().damage = damage;

                // The shot uses the current velocity, so a ricochet that turned the enemy also
                // changes which way it fires.
                projectileInstance.GetComponent<Rigidbody2D>().velocity = new Vector2(shootPower.x * velocity, shootPower.y);

                attacking = false;
				
				var pitch = Random.Range(1.0f, 1.2f);
				SoundManager.PlaySFX(shootSound, false, 0f, float.MaxValue, pitch, Vector3.zero,
					null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }

			yield return new WaitForSeconds(1.5f);

			boneAnimation.CrossFade("Hide");
			hide = true;

			yield return new WaitForSeconds(4f);

			boneAnimation.CrossFade("Appear");

			yield return new WaitForSeconds(Random.Range(0.5f, 1.3f));

			hide = false;

			// The next cycle is started by name so StopCoroutine("ShootAndHide") can end it.
			StartCoroutine("ShootAndHide");
        }
    }
}
