/*
 * Kills a virus cell. It cancels its pending clone and aura calls, takes one off its parent's
 * clone count, freezes its body, pulls its aura away and starts DoDie.
 */
using UnityEngine;
using DG.Tweening;

public partial class EnemyCellVirus
{
	public void Kill()
	{
		CancelInvoke("Clone");
		CancelInvoke("StartAura");

		float pitch = Random.Range(1f, 1.2f);
		SoundManager.PlaySFX(deathSound, false, 0f, float.MaxValue, pitch);

		parent.qtyClones--;
		isDead = true;
		cachedRigidbody2D.isKinematic = true;
		cachedRigidbody2D.velocity = Vector2.zero;
		collider2D.enabled = false;

		// The aura goes back out of play, as it was before EnableAura.
		DOTween.Kill("auraSize" + gameObject.GetInstanceID());
		DOTween.Kill("auraFade" + gameObject.GetInstanceID());
		spriteAuraTransform.localScale = Vector3.zero;
		auraCollider.SetPositionY(9999);

		particleCrystal.Play();

		StartCoroutine(DoDie());
	}
}
