/*
 * Loops this object up by distance from its starting height and back down, with splash and
 * eruption particles and a bone animation. Emerge tweens upward and chains Fall through
 * OnComplete. Fall chains EndFall, which schedules Emerge again two seconds later. Every tween
 * carries the instance id. The loop starts only when the object is enabled after its first
 * disable, and each later disable kills the tweens and any pending Emerge.
 */
using UnityEngine;
using DG.Tweening;
using SmoothMoves;

public class GastricEruption : MonoBehaviour {
	#region objects
    public Transform animationPrefab;
    private BoneAnimation boneAnimation;

    public Vector3 position;

	public int damage = 1;

	private bool moving;
	private Vector3 startPosition;
    private Transform cachedTransform;

	public float gravity  = 0.5f;
	private float force = 700f;
	
	public ParticleSystem particleSplash;
	public Transform splashPosition;

	public ParticleSystem particleEruption;

	private Rigidbody2D cachedRigidbody2D;

	private float originalY;
	private int id;

	#endregion objects

	#region values
	public float delay = 2f;
	
	public float emergeTime = 2f;
	public float fallTime = 1f;
	
	public float distance = 5f;
	
	public AnimationCurve emergeCurve;
	public AnimationCurve fallCurve;

	#endregion values


	
	void Awake()
	{
        cachedTransform = this.transform;
		// The object's instance id is the DOTween id, so a Kill stops only this eruption's tweens.
		id = gameObject.GetInstanceID();
		cachedRigidbody2D = rigidbody2D;

		// Detached and pinned to splashPosition's height, so the splash stays at the surface while
		// this object rises and falls.
		particleSplash.transform.parent = null;
		particleSplash.transform.SetPositionY(splashPosition.position.y);

		// Emerge snaps back to this height before each rise, so a rise cut off mid-tween doesn't
		// shift the loop.
		originalY = cachedTransform.position.y;

		Transform animationInstance = Instantiate(animationPrefab,Vector3.zero,Quaternion.identity) as Transform;
		animationInstance.parent = cachedTransform;
		animationInstance.localPosition = position;
		this.boneAnimation = animationInstance.GetComponent<BoneAnimation>();

        startPosition = base.transform.position;
	}

	#region methods
	private bool started;

    void OnEnable()
    {
		if(started)
			Emerge();
    }

    void OnDisable()
    {
		if(started)
		{
			// DOTween.Kill returns how many tweens it stopped, and that count is printed.
			print("KILL"+DOTween.Kill(id));
			CancelInvoke("Emerge");
		}
       started = true;
    }

	private void Emerge()
	{

		if(gameObject.activeSelf)
		{
			particleSplash.Play();

			boneAnimation.Play("Eruption");

			particleEruption.Play();

			cachedTransform.SetPositionY(originalY);
			// With originalY 0 and distance 5, the object rises to y 5 over emergeTime, then Fall
			// returns it to 0 over fallTime.
			cachedTransform.DOMoveY(originalY+distance,emergeTime).SetEase(emergeCurve).SetId(id).OnComplete(Fall);
		}
	}

	private void Fall()
	{
		cachedTransform.DOMoveY(originalY,fallTime).SetEase(fallCurve).SetId(id).OnComplete(EndFall);
	}

	private void EndFall()
	{
		// The activeSelf check keeps a disabled object from scheduling another Emerge.
		if(gameObject.activeSelf)
		{
			particleEruption.Stop();
			particleSplash.Play();

			Invoke("Emerge",2f);
		}
	}
	#endregion methods

}
