/*
 * Tracks the player's health. Damage lowers it, updates the HUD and opens an invulnerability
 * window that a timer closes; at zero or below it shows mission fail and leaves the player
 * invulnerable until FillHealth restores both.
 */
using UnityEngine;

/// <summary>
/// The player's health; two points make one heart on the HUD.
/// </summary>
public class Health2D : MonoBehaviour
{
	public int maxHealth = 6;
	public int currentHealth;
	public float invulnerableTime = 1.5f;

	private bool invulnerable;

	public bool IsInvulnerable
	{
		get { return invulnerable; }
	}

	void Awake()
	{
		currentHealth = maxHealth;
	}

	public void Damage(int amount, Transform source, bool knockback = false)
	{
		if(invulnerable)
			return;

		currentHealth -= amount;
		ScreenManager.Instance.screenIngame.UpdateHealth(currentHealth);

		// A dead player stays invulnerable until FillHealth.
		invulnerable = true;
		if(currentHealth <= 0)
		{
			ScreenManager.Instance.Show(ScreenManager.Instance.screenMissionFail);
			return;
		}

		Invoke("EndInvulnerable", invulnerableTime);

		if(knockback)
			CharacterManager.Instance.Ricochete(source.position.x > transform.position.x ? -1 : 1);
	}

	void EndInvulnerable()
	{
		invulnerable = false;
	}

	public void FillHealth()
	{
		// Without this, a leftover timer could fire after a later hit and cut that hit's
		// invulnerability short.
		CancelInvoke("EndInvulnerable");
		invulnerable = false;
		currentHealth = maxHealth;
	}
}
