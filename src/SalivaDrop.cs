/*
 * A drop that appears at its start point, hangs for a second, falls under gravity, splashes on
 * impact and then restarts. Begin invokes Fall after one second, and a collision while falling
 * invokes Begin after 0.3 seconds. As in the eruption loop, the cycle starts only on an enable
 * that follows the first disable. A trigger hit on the character layer deals damage.
 */
using UnityEngine;
using System;
using DG.Tweening;
using SmoothMoves;

public class SalivaDrop : MonoBehaviour {

	public Transform animationPrefab;
    private BoneAnimation boneAnimation;

    public Vector3 position;

	private bool falling;
	private Vector3 startPosition;

	public ParticleSystem particleSplash;
    private Transform cachedTransform;

	public int damage = 1;

    private bool started;

    void OnEnable()
    {
        if (started)
            Begin();
    }

    void OnDisable()
    {
        if (started)
        {
            CancelInvoke("Begin");
            CancelInvoke("Fall");
            falling = false;
            // Gravity and velocity are cleared so the drop hangs still when it is re-enabled and
            // Begin resets its position.
            rigidbody2D.gravityScale = 0f;
            rigidbody2D.velocity = Vector2.zero;
        }
        started = true;
    }

    void Awake()
    {
        cachedTransform = this.transform;

        Transform animationInstance = Instantiate(animationPrefab, Vector3.zero, Quaternion.identity) as Transform;
        animationInstance.parent = cachedTransform;
        animationInstance.localPosition = position;
        this.boneAnimation = animationInstance.GetComponent<BoneAnimation>();

        startPosition = base.transform.position;
    }

	void OnCollisionEnter2D(Collision2D col)
	{

		// The falling flag allows one splash per fall and ignores collisions while the drop hangs.
		if(falling)
		{
			falling = false;
			rigidbody2D.gravityScale = 0f;
			
			particleSplash.Play();
            this.boneAnimation.Play("Hit-Ground");

			// Integer Random.Range excludes its maximum, so the clip suffix is 1 or 2.
			SoundManager.PlaySFX("saliva-drop"+UnityEngine.Random.Range(1,3));

			Invoke("Begin",0.3f);
		}


	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER)
        {
            CharacterManager.Instance.health2D.Damage(this.damage, cachedTransform);
        }
    }

	public void Fall()
	{
        // Fall is public, and this guard stops an extra call from restarting the fall animation in
        // mid-drop.
        if (!this.falling)
        {
            this.falling = true;
            rigidbody2D.gravityScale = 1f;
            this.boneAnimation.Play("Fall");
        }
	}

	private void Begin()
	{
		transform.position = startPosition;

		this.boneAnimation.Play("Appear");
        this.boneAnimation.PlayQueued("Idle");

		Invoke("Fall",1f);
	}
}
