/*
 * Moves in tweened hops along world x: Move tweens one hop of moveDistance over moveSpeed seconds,
 * eased by moveCurve, waits it out, turns if the next hop would cross minX or maxX, and restarts
 * itself. Chase and EndChase only swap moveDistance and moveSpeed, so a change shows on the next
 * hop; leaving view ends the chase after 0.5 s. Hits flash and stun it, and StunOff turns it
 * toward the player if a hop that way stays in bounds. At zero HP its gravity changes and it is
 * destroyed after the die clip.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyCystitis : MonoBehaviour, InterfaceEnemy {

  public int HP;
  public float maxX;
  public float minX;
  public float dieAnimationTime;

  public int damage = 1;
  private float velocity = 1;

  private float stunTime = 0.15f;

  private bool hasHitPlayer;
  private bool isDead;

  private int currentHP;

  public int scale = 1;
  private BoneAnimation boneAnimation;
  public Transform animationPrefab;
  public Vector3 position;

  private bool stunned;

  public string hitSound = "hit-1";
  public string deathSound = "monster-death-1";

  private Transform cachedTransform;

  public float gravityAfterDeath;
  private Rigidbody2D cachedRigidbody2D;

  /// <summary>
  /// moveSpeed is a tween duration in seconds: the defaults move 2 units in 2 s, the chase values
  /// 2.8 units in 0.8 s.
  /// </summary>
  private float moveDistance = 2;
  private float moveSpeed = 2;
  private bool chasing;

  public float moveDistanceNormal=2;
  public float moveSpeedNormal=2;

  public float moveDistanceChase=2.8f;
  public float moveSpeedChase = 0.8f;

  private string enemyId;

  public GameObject gameObjectEnable;

  private bool started;

  private void OnEnable() {
    // started is set in OnDisable, so Move starts only on an enable that follows a disable.
    if(!isDead && started) {
      StartCoroutine("Move");
    }
  }

  private void OnDisable() {
    if(started) {
      // Stopping by name works because Move always restarts itself by name.
      StopCoroutine("Move");
    }
    started=true;
  }

	// Use this for initialization
	void Awake () {
    cachedRigidbody2D = rigidbody2D;
    cachedTransform = transform;
    Transform animationInstance = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
    animationInstance.parent = cachedTransform;
    animationInstance.localPosition = position;
    animationInstance.localScale = new Vector3(scale, 1, 1);
    boneAnimation = animationInstance.GetComponent<BoneAnimation>();
    animationInstance.gameObject.SetActive(true);
    currentHP = HP;
  }

  private float moveDelay;

  private bool moving;

  IEnumerator Move() {
    // A stunned or dead enemy skips the hop but still waits moveSpeed, so a stun costs one whole
    // cycle.
    if(!isDead && !stunned) {
      moving = true;
      if(boneAnimation.IsPlaying("Walk")) {
        boneAnimation.Stop("Walk");
      }
      boneAnimation.CrossFade("Walk");
      cachedTransform.DOMoveX(cachedTransform.position.x + (moveDistance*velocity), moveSpeed, false).SetEase(moveCurve);
    }
    yield return new WaitForSeconds(moveSpeed);
    moving=false;
    // Looks one hop ahead: with minX 0, x 1.5, moveDistance 2 and velocity -1, 1.5 - 2 is -0.5, so
    // it turns before leaving the range.
    if(((cachedTransform.position.x - moveDistance) <= minX && velocity < 0) || ((cachedTransform.position.x + moveDistance) >= maxX && velocity > 0)) {
      velocity *= -1;
      if(velocity > 0) {
        // Here localScale.x follows the sign of velocity.
        cachedTransform.localScale = new Vector3(1, 1, 1);
      } else if(velocity < 0) {
        cachedTransform.localScale = new Vector3(-1, 1, 1);
      }
    }
    StartCoroutine("Move");
  }

  private void OnTriggerEnter2D(Collider2D other) {
    if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER) {
      CharacterManager.Instance.health2D.Damage(damage, cachedTransform);
    }
  }

  private void OnTriggerStay2D(Collider2D other) {
    if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER) {
      CharacterManager.Instance.health2D.Damage(damage, cachedTransform);
    }
  }

  #region InterfaceEnemy implementation

  public void CheckTrigger(Collider2D other) {

  }

  public void DealDamage() {
    if(!isDead) {

      float pitch = UnityEngine.Random.Range(1f, 1.2f);
      SoundManager.PlaySFX(hitSound, false, 0.0f, float.MaxValue, pitch);

      currentHP--;

      boneAnimation.Play("Hit");
      DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25f).SetLoops(2,LoopType.Yoyo).SetId("hit").ChangeStartValue(Color.white);

      if(currentHP <= 0) {
        Kill();
      } else {
        stunned = true;
        CancelInvoke("StunOff");
        Invoke("StunOff", stunTime);
      }
    }
  }

  public void Kill() {

    float pitch = UnityEngine.Random.Range(1f, 1.2f);
    SoundManager.PlaySFX(deathSound, false, 0.0f, float.MaxValue, pitch);
    gameObjectEnable.SetActive(false);
    isDead = true;
    // The body's gravity becomes gravityAfterDeath while Die plays.
    cachedRigidbody2D.gravityScale = gravityAfterDeath;
    foreach(Collider2D c in GetComponents<Collider2D>()) {
      c.enabled = false;
    }
    StartCoroutine(DoDie());
  }

  IEnumerator DoDie() {
    velocity = 0;
    boneAnimation.Play("Die");
    yield return new WaitForSeconds(dieAnimationTime);
    Destroy(gameObject);
  }

  #endregion

  private void StunOff() {
    stunned = false;
    if(CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x) {
      if(velocity == 1) {
        // Turns only if a hop in the new direction stays at or inside the bounds; otherwise it
        // keeps its heading.
        if((cachedTransform.position.x - moveDistance) >= minX){
          velocity = -1;
          cachedTransform.localScale = new Vector3(-1, 1, 1);
        }
      }
    } else {
      if(velocity == -1) {
        if((cachedTransform.position.x + moveDistance) <= maxX){
          velocity = 1;
          cachedTransform.localScale = new Vector3(1, 1, 1);
        }
      }
    }
  }

  public AnimationCurve moveCurve;

  public void EnterFieldOfView() {
    if (!isDead) {
      Chase();
    }
  }

  private void Chase() {
    if (!isDead) {
      // Chasing starts at once, and a pending EndChase from a recent exit is dropped.
      CancelInvoke("EndChase");
      chasing=true;
      moveSpeed=moveSpeedChase;
      moveDistance=moveDistanceChase;
    }
  }

  public void ExitFieldOfView() {
    // Re-entering within 0.5 s cancels this through Chase.
    Invoke("EndChase", 0.5f);
  }

  private void EndChase() {
    if (!isDead) {
      chasing=false;
      moveSpeed=moveSpeedNormal;
      moveDistance=moveDistanceNormal;
    }
  }
}
