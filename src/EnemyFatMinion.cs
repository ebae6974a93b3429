/*
 * Hops along world x: Move tweens one hop after a 0.4 s delay, waits moveSpeed plus 0.8 s and then
 * moveDelay, turns if the next hop would pass minX or maxX, and restarts itself. The starting
 * direction comes from the placed localScale.x. A hit stops any hop in flight through its tween id
 * and stuns briefly; StunOff faces the player when that keeps the next hop in bounds. At zero HP
 * the minion is flagged dead, and DoDie stops movement, hides the damage collider found on its
 * Body bone and destroys it after the die clip.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyFatMinion : MonoBehaviour, InterfaceEnemy {

  public int HP;
  public float maxX;
  public float minX;
  public float speed;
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
  private GameObject damageCollider;

  private float moveDistance = 1;
  private float moveSpeed = 1;

  private string enemyId;

  public GameObject gameObjectEnable;

  private bool started;

  private void OnEnable() {
    if(!isDead && started) {
      StartCoroutine("Move");
    }
  }

  private void OnDisable() {
    if(started) {
      StopCoroutine("Move");
    }
    started=true;
  }

	// Use this for initialization
	void Awake () {
    cachedTransform = transform;
    // Tween id built from the object's instance id, used to kill only this minion's move tween.
    enemyId = gameObject.GetInstanceID().ToString();
    // With a placed scale of -1 the first hop goes left; the value also scales moveDistance in
    // each hop.
    velocity = cachedTransform.localScale.x;
    Transform animationInstance = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
    animationInstance.parent = cachedTransform;
    animationInstance.localPosition = position;
    boneAnimation = animationInstance.GetComponent<BoneAnimation>();
    // The damage collider lives under the animation's Body bone and is given this transform as its
    // enemy.
    damageCollider = boneAnimation.GetBoneTransform("Body").FindChild("Damage Collider").gameObject;
    damageCollider.GetComponent<CustomEnemyCollider>().enemy = cachedTransform;
    currentHP = HP;
  }

  private float moveDelay;

  /// <summary>
  /// True from the start of a hop until its wait of moveSpeed plus 0.8 s ends, so hits and death
  /// kill the move tween only while one may be running.
  /// </summary>
  private bool moving;

  IEnumerator Move() {
    if(!isDead && !stunned) {
      moving = true;
      if(boneAnimation.IsPlaying("Walk")) {
        boneAnimation.Stop("Walk");
      }
      boneAnimation.CrossFade("Walk");
      // With moveSpeed 1 the tween runs from 0.4 s to 1.4 s and the coroutine waits 1.8 s, leaving
      // 0.4 s of rest before the bound check.
      cachedTransform.DOMoveX(cachedTransform.position.x + (moveDistance*velocity), moveSpeed, false).SetDelay(0.4f).SetId("MoveFatMinion"+enemyId); // + 0.8f MOVE SPEED
    }
    yield return new WaitForSeconds(moveSpeed+0.8f);
    moving=false;
    yield return new WaitForSeconds(moveDelay);
    if(((cachedTransform.position.x - moveDistance) <= minX && velocity < 0) || ((cachedTransform.position.x + moveDistance) >= maxX && velocity > 0)) {
      velocity *= -1;
      if(velocity > 0) {
        cachedTransform.localScale = new Vector3(1, 1, 1);
      } else if(velocity < 0) {
        cachedTransform.localScale = new Vector3(-1, 1, 1);
      }
    }
    StartCoroutine("Move");
  }

  private void OnTriggerEnter2D(Collider2D other) {
    // Only entry is handled, so the player is damaged once per contact rather than every frame.
    if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER && !isDead) {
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

      boneAnimation.CrossFade("Hit");
      DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25f).SetLoops(2,LoopType.Yoyo).SetId("hit").ChangeStartValue(Color.white);

      if(currentHP <= 0) {
        Kill();
      } else {
        if(moving) {
          // Killing the tween stops the hop where it is instead of finishing it during the stun.
          DOTween.Kill("MoveFatMinion" + enemyId);
        }
        stunned = true;
        CancelInvoke("StunOff");
        Invoke("StunOff", stunTime);
      }
    }
  }

  /// <summary>
  /// Sound and cleanup happen in DoDie. This object's own colliders stay enabled, and the other
  /// classes disable theirs; a dead minion's contact does no damage.
  /// </summary>
  public void Kill() {

    gameObjectEnable.SetActive(false);
    isDead = true;
    StartCoroutine(DoDie());
  }

  IEnumerator DoDie() {

    float pitch = UnityEngine.Random.Range(1f, 1.2f);
    SoundManager.PlaySFX(deathSound, false, 0.0f, float.MaxValue, pitch);
    if(moving) {
      DOTween.Kill("MoveFatMinion" + enemyId);
    }
    // StopCoroutine by name works because Move is always started by name.
    StopCoroutine("Move");
    velocity = 0;
    damageCollider.SetActive(false);
    boneAnimation.CrossFade("Die");
    yield return new WaitForSeconds(dieAnimationTime);
    Destroy(gameObject);
  }

  #endregion

  private void StunOff() {
    stunned = false;
    if(CharacterManager.Instance.cachedTransform.position.x < cachedTransform.position.x) {
      if(velocity == 1) {
        // Turns toward the player only if the next hop that way stays within bounds.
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
}
