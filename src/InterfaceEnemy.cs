/*
 * Enemies take hits through DealDamage and check player contact through CheckTrigger.
 */
using UnityEngine;

public interface InterfaceEnemy
{
	void DealDamage();
	void CheckTrigger(Collider2D other);
}
