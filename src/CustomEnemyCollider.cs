/*
 * Passes DealDamage on to the InterfaceEnemy component that Start finds on enemy; CheckTrigger
 * does nothing here.
 */
using UnityEngine;

public class CustomEnemyCollider : MonoBehaviour, InterfaceEnemy 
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
	
}
