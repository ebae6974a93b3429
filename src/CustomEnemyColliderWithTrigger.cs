/*
 * Passes damage and trigger contacts on to the InterfaceEnemy component that Start finds once on
 * enemy.
 */
using UnityEngine;

public class CustomEnemyColliderWithTrigger : MonoBehaviour, InterfaceEnemy 
{
	public Transform enemy;

	private InterfaceEnemy interfaceEnemy;
	
	void Start () 
	{
		interfaceEnemy = (InterfaceEnemy) enemy.GetComponent(typeof(InterfaceEnemy));
	}
	
	public void DealDamage()
	{
		interfaceEnemy.DealDamage();
	}
	
	public void CheckTrigger(Collider2D other)
	{
	
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		interfaceEnemy.CheckTrigger(other);
	}
	
	/// <summary>
	/// Stay repeats the check on every physics step while the overlap lasts, not just on entry.
	/// </summary>
	void OnTriggerStay2D(Collider2D other)
	{
		interfaceEnemy.CheckTrigger(other);
	}
	
}
