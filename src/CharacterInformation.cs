/*
 * Holds the state that other scripts read for one character: alive, grounded and frozen flags,
 * timers since jumping, grounding and wall contact, kill stats, and sound clips. Each frame it
 * recomputes grounding from the child PartCheckCollision parts and ages those timers, and for the
 * player's own character it feeds run progress to the daily mission. It also plays gated one-shot
 * sounds and switches all cached child rigidbodies between kinematic and physical for freezing. A
 * timed coroutine toggles CharacterHealth damage for immortality.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInformation : MonoBehaviour {
    public bool isAlive;
    public bool isGrounded;
    /// <summary>
    /// Seconds spent off the ground, reset to 0 on every grounded frame.
    /// </summary>
    public float sinceGrounded;
    /// <summary>
    /// Despite its type, this works as a timer: it is forced to -10 each frame while dead and
    /// counts up by deltaTime.
    /// </summary>
    public float isFallen;
    public float shortestDistanceFromHeadToGround;
    public float sinceJumped;
    public bool freeze;
    public int jumpTick;
    Vector3 landPosition;
    public Vector3 wallNormal;
    public float sinceWall = 1;

    PartCheckCollision[] groundCheckers;

    public Transform headTransform;
    public Rigidbody mainRig, holderRig;

    Rigidbody[] rigidbodies;

    [SerializeField]
    CharacterRenderer characterRenderer;

    public TweenPosition tweener;
    Coroutine cImmo;

    public bool isDemo;
    [Header("Stats")]
    public int kills;
    public int headShots;
    public int waves;

    AudioSource source;
    public AudioClip gethit;
    public AudioClip jump;
    public AudioClip pickup;
    public AudioClip swing;
    public AudioClip die;

    public MenuVisualEffectController menuVisual;

    public void PlayGetHit() {
        // A sound is skipped when a menu visual controller exists and refuses it, or when the
        // Sound setting is off. Every Play method uses the same gate.
        if (menuVisual != null && !menuVisual.CanPlaySound()) return;
        if (PersistenData.Sound) {
            source.PlayOneShot(gethit);
        }
    }

    public void PlayJump() {
        if (menuVisual != null && !menuVisual.CanPlaySound()) return;
        if (PersistenData.Sound) {
            source.PlayOneShot(jump);
        }
    }

    public void PlayPickup() {
        if (menuVisual != null && !menuVisual.CanPlaySound()) return;
        if (PersistenData.Sound) {
            source.PlayOneShot(pickup);
        }
    }

    public void PlaySwing() {
        if (menuVisual != null && !menuVisual.CanPlaySound()) return;
        if (PersistenData.Sound) {
            source.PlayOneShot(swing);
        }
    }

    public void PlayDie() {
        if (menuVisual != null && !menuVisual.CanPlaySound()) return;
        if (PersistenData.Sound) {
            source.PlayOneShot(die);
        }
    }

    public LayerMask playerLayer;
    public AimHelper aimHelper;

    public GameObject crown;
    void Awake() {
        if (crown != null) {
            crown.SetActive(false);
        }
        // The audio source is added in Awake, so the Play methods work before Start.
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        // Rigidbodies are cached once here. Freeze and DeFreeze skip entries that have been
        // destroyed since then.
        rigidbodies = GetComponentsInChildren<Rigidbody>();
        aimHelper = GetComponentInChildren<AimHelper>();
    }
    void Start () {
        // Ground checkers are gathered in Start, after every child's Awake, and CheckIfGrounded
        // relies on them every Update.
        groundCheckers = GetComponentsInChildren<PartCheckCollision>();
        foreach (Rigidbody rig in rigidbodies) {
            // Raises the angular velocity cap so the limbs can spin faster than the physics
            // default allows.
            rig.maxAngularVelocity = 20;
        }
    }

    void Update () {
        if (!isAlive) {
            isFallen = -10;
        }
        // Grounding is recomputed before the timers run, so sinceGrounded uses this frame's
        // result.
        CheckIfGrounded();
        isFallen += Time.deltaTime;
        sinceJumped += Time.deltaTime;
        sinceWall += Time.deltaTime;

        if (!isGrounded) {
            sinceGrounded += Time.deltaTime;
        } else {
            sinceGrounded = 0;
        }

        // Only the player's own character reports running. Speed divided by 250 is added every
        // frame without time scaling, so 5 units/s adds 0.02 per frame.
        if (this == Game.instance.playerController.info) {
            Game.instance.dailyMission.AddMissionProgress(MissionType.Run, mainRig.velocity.magnitude / 250);
        }
    }
    void CheckIfGrounded() {
        int collidersLength = groundCheckers.Length;
        // isGrounded starts false on each call, so the first grounded checker always records its
        // distance and landing point, and later checkers do so only if they are closer.
        isGrounded = false;
        for (int i = 0; i < collidersLength; i++) {
            if (groundCheckers[i].isGrounded) {
                float distance = Vector3.Distance(headTransform.position, groundCheckers[i].collisionPosition);
                if (distance < shortestDistanceFromHeadToGround || !isGrounded) {
                    shortestDistanceFromHeadToGround = distance;
                    landPosition = groundCheckers[i].collisionPosition;
                }
                // A contact within 0.2 s of a jump still updates the landing point, but it does
                // not count as grounded.
                if (sinceJumped > 0.2f) {
                    isGrounded = true;
                }
            }
        }
    }
    public void SetColor(Color c) {
        characterRenderer.SetColor(c, true);
        GetComponent<CharacterParticles>().SetParticleColors(c);
    }

    public void Heal() {
        GetComponent<CharacterParticles>().PlayHealthEffect(mainRig.position);
        GetComponent<CharacterHealth>().HealStickman();
    }

    public void Immortal(float duration) {
        // A repeat call stops the running coroutine and restarts the timer, so an earlier call
        // cannot turn damage back on before the latest duration ends.
        if(cImmo != null) {
            StopCoroutine(cImmo);
        }
        cImmo = StartCoroutine(coroImmortal(duration));
    }

    IEnumerator coroImmortal(float duration) {
        GetComponent<CharacterParticles>().PlayImmoEffect();
        GetComponent<CharacterHealth>().CanTakeDamage = false;
        yield return new WaitForSeconds(duration);
        GetComponent<CharacterParticles>().StopImmoEffect();
        GetComponent<CharacterHealth>().CanTakeDamage = true;
    }
    public void Freeze(bool enableCollider = false) {
        // Makes every cached rigidbody kinematic. Colliders stay on only when enableCollider is
        // true, and each rigidbody is expected to have a Collider.
        freeze = true;
        foreach (Rigidbody rig in rigidbodies) {
            if (rig != null) {
                rig.isKinematic = true;
                rig.GetComponent<Collider>().enabled = enableCollider;
            }
        }
    }

    public void DeFreeze() {
        // Restores physics and turns every collider back on, whatever value Freeze was given.
        freeze = false;
        foreach (Rigidbody rig in rigidbodies) {
            if (rig != null) {
                rig.isKinematic = false;
                rig.GetComponent<Collider>().enabled = true;
            }
        }
    }
    public void ShowHit() {
        characterRenderer.FlashColorOnHit();
    }
}
