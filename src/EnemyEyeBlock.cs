/*
 * A stationary enemy that loses one HP per DealDamage, playing a hit sound at a random pitch and
 * flashing its sprite; at zero HP, Kill turns off its collider, shrinks the sprite to nothing over
 * 0.5 s and destroys the object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyEyeBlock : MonoBehaviour, InterfaceEnemy {

  public int HP;

  private bool isDead;

  private int currentHP;

  public Transform transformSprite;
  public SpriteRenderer sprite;

  public string hitSound = "hit-1";
  public string deathSound = "monster-death-1";

	// Use this for initialization
	void Start () {
    currentHP = HP;
  }

  #region InterfaceEnemy implementation

  public void DealDamage() {
    if(!isDead) {

      currentHP--;

      float pitch = UnityEngine.Random.Range(1f, 1.2f);
      SoundManager.PlaySFX(hitSound, false, 0.0f, float.MaxValue, pitch);

      sprite.DOColor(GameManager.damageColor, 0.1f).SetLoops(2,LoopType.Yoyo).ChangeStartValue(Color.white);

      if(currentHP <= 0) {
        Kill();
      }
    }
  }

  public void CheckTrigger(Collider2D other) {

  }

  public void Kill() {
    float pitch = UnityEngine.Random.Range(1f, 1.2f);
    SoundManager.PlaySFX(deathSound, false, 0.0f, float.MaxValue, pitch);

    isDead = true;
    collider2D.enabled = false;
    transformSprite.DOScale(Vector3.zero, 0.5f);
    StartCoroutine(DoDie());
  }

  IEnumerator DoDie() {
    // 0.6 s outlasts the 0.5 s shrink, so the object is destroyed after the sprite vanishes.
    yield return new WaitForSeconds(0.6f);
    Destroy(gameObject);
  }

  #endregion
}
