using UnityEngine;

/// <summary>
/// Pooled enemy shot; recycles itself when it hits the player or the floor.
/// </summary>
public class EnemyProjectile2D : MonoBehaviour
{
	public int damage = 1;
	public GameObject shadow;

	private Transform cachedTransform;

	void Awake()
	{
		cachedTransform = transform;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER)
		{
			CharacterManager.Instance.health2D.Damage(damage, cachedTransform);
			Recycle();
		}
		else if(other.gameObject.layer == 15)//floor layer
		{
			Recycle();
		}
	}

	void Recycle()
	{
		// Only falling shots have a shadow.
		if(shadow != null)
			shadow.SetActive(false);
		cachedTransform.Recycle();
	}
}
