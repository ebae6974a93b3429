/*
 * Patrols between minX and maxX by setting its Rigidbody2D velocity each physics step, turning at
 * each bound. Seeing the player plays the angry walk and raises speed to speedChase 0.5 s later; a
 * chaser that reaches a bound halts there instead of turning, and leaving view restores patrol
 * speed. DealDamage counts hits down from HP with a flash and a short stun, after which StunOff
 * turns it toward the player. At zero, Kill disables its colliders and destroys it after the die
 * clip.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SmoothMoves;

public class EnemyCysticerci : MonoBehaviour, InterfaceEnemy {

  public int HP;
  public float maxX;
  public float minX;
  public float speed;
  public float speedChase;
  public float dieAnimationTime;

  public int damage = 1;
  /// <summary>
  /// Direction sign, +1 right or -1 left, multiplied by currentSpeed in FixedUpdate; DoDie sets it
  /// to 0.
  /// </summary>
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
  private Rigidbody2D cachedRigidbody2D;

  private float currentSpeed;
  private bool chasing;

  public GameObject gameObjectEnable;

  private bool started;

  /// <summary>
  /// started is still false on the first enable, so Walk is replayed only when the object is
  /// re-enabled later.
  /// </summary>
  private void OnEnable() {
    if (!isDead && started) {
      boneAnimation.Play("Walk");
    }
    started=true;
  }

	// Use this for initialization
	void Awake () {
    currentSpeed = speed;
    cachedRigidbody2D = rigidbody2D;
    cachedTransform = transform;
    Transform animationInstance = (Transform) Instantiate(animationPrefab, Vector3.zero, Quaternion.identity);
    animationInstance.parent = cachedTransform;
    animationInstance.localPosition = position;
    animationInstance.localScale = new Vector3(scale, 1, 1);
    boneAnimation = animationInstance.GetComponent<BoneAnimation>();
    animationInstance.gameObject.SetActive(true);
    currentHP = HP;

    // Sets the chase walk cycle to play at speedChase/speed, so for example speed 2 and speedChase
    // 3 give 1.5x. With no patrol speed the clip keeps its own speed.
    if(speed > 0)
      boneAnimation["Walk-Angry"].speed = speedChase / speed;
  }

  void FixedUpdate() {
    // Stunned steps leave velocity as it was; a currentSpeed of 0 skips movement entirely.
    if(currentSpeed > 0 && !isDead && !stunned) {
      cachedRigidbody2D.velocity = new Vector2(velocity * currentSpeed, 0);
      // The bound only triggers while moving outward, so with maxX 5, x 5.2 and velocity 1 it
      // flips once to -1 and is left alone on later steps.
      if((cachedTransform.localPosition.x < minX && velocity < 0) || (cachedTransform.localPosition.x > maxX && velocity > 0)) {
        if(!chasing) {
          velocity *= -1;
          if(velocity > 0) {
            cachedTransform.localScale = new Vector3(-1, 1, 1);
          } else if(velocity < 0) {
            cachedTransform.localScale = new Vector3(1, 1, 1);
          }
        } else {
          // Halted, so the currentSpeed guard stops further steps until EndChase restores speed.
          currentSpeed = 0;
          rigidbody2D.velocity = Vector2.zero;
        }
      }
    }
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
      // The tint goes from white to damageColor over 0.25 s and back, 0.5 s in all.
      DOTween.To(()=> boneAnimation.mMeshColor, x=> boneAnimation.mMeshColor = x, GameManager.damageColor, 0.25f).SetLoops(2,LoopType.Yoyo).SetId("hit").ChangeStartValue(Color.white);

      if(currentHP <= 0) {
        Kill();
      } else {
        stunned = true;
        // Cancelling first restarts the 0.15 s stun on each hit instead of stacking timers.
        CancelInvoke("StunOff");
        Invoke("StunOff", stunTime);
        if(!chasing){
          boneAnimation.PlayQueued("Walk");
        } else {
          boneAnimation.PlayQueued("Walk-Angry");
        }
      }
    }
  }

  public void Kill() {

    float pitch = UnityEngine.Random.Range(1f, 1.2f);
    SoundManager.PlaySFX(deathSound, false, 0.0f, float.MaxValue, pitch);
    gameObjectEnable.SetActive(false);
    isDead = true;
    rigidbody2D.isKinematic = true;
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
    if(speed > 0) {
      // Compares local x with the player's and turns only when moving away from them, and not at
      // all when speed is 0.
      if (CharacterManager.Instance.cachedTransform.localPosition.x < cachedTransform.localPosition.x) {
        if(velocity == 1) {
          velocity = -1;
          cachedTransform.localScale = new Vector3(1, 1, 1);
        }
      } else {
        if(velocity == -1) {
          velocity = 1;
          cachedTransform.localScale = new Vector3(-1, 1, 1);
        }
      }
    }
  }

  public void EnterFieldOfView() {
    if (!isDead) {
      boneAnimation.Play("Walk-Angry");
      // Dropping a pending EndChase keeps a quick re-entry in chase mode.
      CancelInvoke("EndChase");
      Invoke("Chase", 0.5f);
    }
  }

  private void Chase() {
    if (!isDead) {
      currentSpeed = speedChase;
      chasing=true;
    }
  }

  public void ExitFieldOfView() {
    CancelInvoke("Chase");
    // A halted chaser waits one second before resuming patrol; a moving one returns to patrol at
    // once.
    if(currentSpeed == 0) {
      Invoke("EndChase", 1);
    } else {
      EndChase();
    }
  }

  private void EndChase() {
    if (!isDead) {
      // Walk-Angry keeps the ratio set in Awake; Walk is reset to normal speed.
      boneAnimation["Walk"].speed = 1f;
      boneAnimation.Play("Walk");
      chasing=false;
      currentSpeed = speed;
    }
  }
}
