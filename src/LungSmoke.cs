/*
 * Periodically puffs damaging smoke. While the object is enabled, a self-restarting coroutine
 * turns the collider and particles on for 2 seconds, then off for 2 seconds. A character on the
 * player layer inside the active trigger takes damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LungSmoke : MonoBehaviour {
    public Transform colliderTransform;
    public ParticleSystem particleSmoke;
    public BoxCollider2D smokeCollider;

    private Transform cachedTransform;
    /// <summary>
    /// Set true by the first OnDisable; until then OnEnable starts no smoke and OnDisable stops
    /// nothing.
    /// </summary>
    private bool started;

    private void Awake() {
        this.cachedTransform = this.transform;
    }

    private void OnEnable() {
        if (this.started)
            StartCoroutine("Smoke");
    }

    private void OnDisable() {
        if (this.started) {
            StopCoroutine("Smoke");
            this.particleSmoke.Stop();
            this.smokeCollider.enabled = false;
        }
        this.started = true;
    }

    private IEnumerator Smoke(){
        this.smokeCollider.enabled = true;
        this.colliderTransform.localScale = new Vector3(1, 0, 1);
        this.colliderTransform.DOScaleY(1, 0.8f);
        this.particleSmoke.Play();
        var pitch = Random.Range(1f, 1.15f);
        SoundManager.PlaySFX("smoke", false, 0.0f, float.MaxValue, pitch, new Vector3(), null, SoundDuckingSetting.DoNotDuck);
        yield return new WaitForSeconds(2f);
        this.particleSmoke.Stop();
        this.smokeCollider.enabled = false;
        yield return new WaitForSeconds(2f);
        // Restarting by name keeps the loop stoppable by StopCoroutine("Smoke"), giving a 4 second
        // cycle.
        this.StartCoroutine("Smoke");
    }

    void OnTriggerStay2D(Collider2D other){
        if(other.gameObject.layer == (int)CharacterManager.PlayerLayer.CHARACTER){
            CharacterManager.Instance.health2D.Damage(1, transform, true);
        }
    }
}
