/*
 * Holds a weapon's shop data, with its upgrade level kept in PlayerPrefs, and runs it while held.
 * Update counts the cooldown, and FixedUpdate turns the rigidbody toward the owner's aim side.
 * Shoot fires the bullet or grenade for the attack type, applies recoil, and drops the weapon once
 * its ammo is gone. Every firing path reads owner, so it must be set before Shoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int id;
    public string itemName;
    public int priceCoin;
    public float priceInapp;
    public int baseAmmo;
    public int priceUpgrade;
    public int upgradeAmmo;
    public string sprName;
    public string sku;

    public bool CanBuyWithCoin { get { return priceCoin > 0; } }
    public bool CanBuyWithInapp { get { return priceInapp > 0; } }

    /// <summary>
    /// This one key holds both the level value and the ownership record passed to PersistenData.
    /// </summary>
    public string PrefKey { get { return "Weapon" + id; } }
    public int Level
    {
        get
        {
            return PlayerPrefs.GetInt(PrefKey, 0);
        }
        set
        {
            // Levels outside 0 to 9 are clamped before saving, so 12 is stored as 9.
            value = Mathf.Clamp(value, 0, 9);

            PlayerPrefs.SetInt(PrefKey, value);
        }
    }
    /// <summary>
    /// For example, base 30 with upgrade 5 at level 2 gives 40.
    /// </summary>
    public int MaxAmmo { get { return baseAmmo + Level * upgradeAmmo; } }

    public float damage;

    public float shootCooldown;

    public float recoilForce;

    private float sinceShoot;

    [SerializeField]
    private Weapon_Attack_Type attackType;

    bool canShoot;

    public Transform muzzleTransform;

    public Bullet bulletPrefab;
    public Grenade grenadePrefab;

    [Header("For multiple shot")]
    [SerializeField]
    private int multipleShotCount;

    [Header("For burst shot")]
    [SerializeField]
    private int burstShotCount;

    // belongs to
    public CharacterInformation owner;

    public Rigidbody body { get { return GetComponent<Rigidbody>(); } }

    private int currentAmmo;

    private ParticleSystem muzzleFlash;

    private AudioSource source;
    public AudioClip shootSound;

    public Collider[] cols;
    void Awake()
    {
        // Each weapon gets its own non-looping source, used only for one-shot sounds.
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        cols = GetComponentsInChildren<Collider>();

        Renderer r = GetComponentInChildren<Renderer>();
        if(r != null)
        {
            r.sortingLayerName = "Top";
            r.sortingOrder = 100;
        }
    }

    // Use this for initialization
    void Start()
    {
        body.maxAngularVelocity = 15;
        // Ammo is filled once at Start, so a level change made later does not refill this
        // instance.
        currentAmmo = MaxAmmo;
        muzzleFlash = GetComponentInChildren<ParticleSystem>();
        muzzleFlash.useAutoRandomSeed = true;
    }

    // Update is called once per frame
    void Update()
    {
        sinceShoot += Time.deltaTime;

        // After a shot, canShoot stays false until more than shootCooldown seconds have built up
        // again.
        canShoot = sinceShoot > shootCooldown;
    }

    void FixedUpdate()
    {
        if (owner != null)
        {
            // The sign of the aim target's local z picks which side the weapon faces.
            float dirSign = -Mathf.Sign(owner.aimHelper.aimTarget.localPosition.z);

            Vector3 cross = Vector3.Cross(transform.right * dirSign, -Vector3.right);

            float angle = Vector3.Angle(transform.up, cross);
            {
                Vector3 axis = Vector3.Cross(transform.up, cross);
                // The torque turns the weapon's up axis toward the target direction, and it grows
                // with the angle between them, at 500 per degree.
                this.body.AddTorque(angle * axis * 500, ForceMode.Acceleration);
            }
        }
    }

    public bool Shoot(Vector3 target)
    {

        // Shoot returns true only when a shot actually fires, and it needs both the cooldown and
        // ammo.
        if (canShoot && currentAmmo > 0)
        {
            if (PersistenData.Sound)
                source.PlayOneShot(shootSound);
            muzzleFlash.Play();
            switch (attackType)
            {
                case Weapon_Attack_Type.Single:
                    currentAmmo--;
                    SingleShoot();
                    break;
                case Weapon_Attack_Type.Multiple:
                    currentAmmo--;
                    MultipleShoot(multipleShotCount);
                    break;
                case Weapon_Attack_Type.Burst:
                    // A burst only spends the ammo that is left. For example, a burst of 3 with 2
                    // rounds fires 2 and empties the weapon.
                    int burst = Mathf.Min(burstShotCount, currentAmmo);
                    currentAmmo -= burst;
                    BurstShoot(burst);
                    break;
                case Weapon_Attack_Type.Grenade:
                    currentAmmo--;
                    GrenadeShoot();
                    break;
                case Weapon_Attack_Type.Bounce:
                    currentAmmo--;
                    BounceShoot();
                    break;
                default:
                    Debug.LogWarning("Why here?");
                    break;
            }

            sinceShoot = 0;
            canShoot = false;

            if (currentAmmo <= 0)
            {
                // Dropping happens right after the last shot fires.
                DropAndDestroy();
            }

            return true;
        }

        return false;
    }

    void SingleShoot()
    {
        Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        bullet.SetBullet(damage, owner);
        RecoilForce();
    }

    void MultipleShoot(int count)
    {
        RecoilForce();
        for (int i = 0; i < count; i++)
        {
            Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            bullet.SetBullet(damage, owner);
            // Pellets fan out 10 degrees apart about local x, centred on the muzzle. A count of 5
            // gives -20, -10, 0, 10 and 20. The turn takes effect at the bullet's next
            // FixedUpdate.
            bullet.transform.Rotate(new Vector3((i - (count - 1) / 2f) * 10, 0, 0));
        }

        // All pellets cost one ammo, and this path adds an extra push on the owner's main rig on
        // top of RecoilForce.
        owner.mainRig.AddForce(-muzzleTransform.forward * recoilForce * 20, ForceMode.Impulse);
    }

    void BurstShoot(int count)
    {
        StartCoroutine(coroBurstShot(count));
    }

    IEnumerator coroBurstShot(int count)
    {
        RecoilForce();
        for (int i = 0; i < count; i++)
        {
            // Each burst round kicks the weapon again. Rounds are spaced 0.05 s apart.
            body.AddForce(-muzzleTransform.forward * 30, ForceMode.Impulse);

            Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
            bullet.SetBullet(damage, owner);
            yield return new WaitForSeconds(.05f);
        }
    }

    void GrenadeShoot()
    {
        Grenade g = Instantiate(grenadePrefab, muzzleTransform.position, muzzleTransform.rotation);
        g.SetBullet(damage, owner);
        RecoilForce();

        // Grenades are the only shots given gravity and a thrown impulse.
        g.body.useGravity = true;
        g.body.AddForce(g.transform.forward * 15, ForceMode.Impulse);
    }

    void BounceShoot()
    {
        Bullet bullet = Instantiate(bulletPrefab, muzzleTransform.position, muzzleTransform.rotation);
        bullet.SetBullet(damage, owner);
        RecoilForce();
    }



    void RecoilForce()
    {
        body.AddForce(-muzzleTransform.forward * 20, ForceMode.Impulse);
        // The weapon always takes a fixed impulse of 20, while recoilForce sets the push on the
        // holding rig.
        owner.holderRig.AddForce(-muzzleTransform.forward * recoilForce, ForceMode.Impulse);
    }

    void DropAndDestroy()
    {
        owner.GetComponent<CharacterFighting>().DropWeapon();
        // The one-second delay lets a short burst coroutine finish before the object goes.
        Destroy(gameObject, 1);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, .1f);
    }
}
