/*
 * Builds in code each prefab object the scene refers to and keeps it in a public field. The
 * constructor's order matters: the bullet, bounce bullet and grenade exist before the weapons,
 * since BuildWeapon reads those fields to give each weapon its projectile. The fighter is a tree
 * of kinematic limbs whose components are wired to one another, by name through Fields.Set or by
 * plain assignment. Maps, weapons and list entries follow the same pattern of Nodes makers plus
 * field settings.
 */
using System.Collections.Generic;
using UnityEngine;
using static Nodes;

// The prefabs the scene refers to, kept under an inactive holder so they stay out of play.
// The play plane is x = 0, fighters move along z, y is up; the floor's top is at y = 0.
public class Prefabs
{
    public CharacterInformation Fighter;
    public List<Map> Maps = new List<Map>();
    public List<Weapon> Weapons = new List<Weapon>();
    public Bullet Bullet;
    public BounceBullet BounceBullet;
    public Grenade Grenade;
    public GameObject ExplodingBox;
    public SelectWeaponPrefab SelectWeapon;
    public ShopItemPrefab ShopItem;
    public UILabel DamageLabel;

    public Prefabs(Transform holder)
    {
        Fighter = BuildFighter(holder);
        // Raised blocks standing on the floor, none under a spawn point: a fighter walking into one
        // meets a wall and jumps up, and nothing can lie out of reach above a fighter's head.
        Maps.Add(BuildMap(holder, 0, 0, new[] { Block(0, 3, 1.2f) }));
        // Map 1's blocks cover z 4.5 to 6.5 and -6.5 to -4.5, between the spawn points at 3 and 8
        // on each side.
        Maps.Add(BuildMap(holder, 1, 2, new[] { Block(5.5f, 2, 1.5f), Block(-5.5f, 2, 1.5f) }));
        // Map 2's middle block covers z -1.2 to 1.2 and the outer ones z 9 to 12 and -12 to -9,
        // out to the floor's ends.
        Maps.Add(BuildMap(holder, 2, 3, new[] { Block(0, 2.4f, 1.8f), Block(10.5f, 3, 1f), Block(-10.5f, 3, 1f) }));
        // Speeds are 60 for the plain bullet and 40 for the bouncing one.
        Bullet = BuildBullet<Bullet>(holder, "Bullet", 60);
        BounceBullet = BuildBullet<BounceBullet>(holder, "BounceBullet", 40);
        // Three bounces, with a physics material of bounciness 1 on its collider.
        Fields.Set(BounceBullet, "bounceCount", 3);
        BounceBullet.GetComponent<Collider>().material = new PhysicMaterial { bounciness = 1 };
        Grenade = BuildGrenade(holder);
        ExplodingBox = BuildExplodingBox(holder);
        // Arguments in order: id, name, attack type, coin price, in-app price, base ammo,
        // upgradeAmmo, upgrade price, damage, shot cooldown, recoil force, laser; the Shotgun thus
        // costs 400 coins or 1.99, has 8 base ammo, 12 damage and a 0.8 cooldown. Only the Laser
        // Pistol gets a laser.
        Weapons.Add(BuildWeapon(holder, 0, "Laser Pistol", Weapon_Attack_Type.Single, 200, 0.99f, 12, 2, 100, 20, 0.4f, 20, true));
        Weapons.Add(BuildWeapon(holder, 1, "Shotgun", Weapon_Attack_Type.Multiple, 400, 1.99f, 8, 2, 150, 12, 0.8f, 5, false));
        Weapons.Add(BuildWeapon(holder, 2, "Burst Rifle", Weapon_Attack_Type.Burst, 600, 2.99f, 30, 6, 200, 10, 0.6f, 10, false));
        Weapons.Add(BuildWeapon(holder, 3, "Grenade Launcher", Weapon_Attack_Type.Grenade, 800, 3.99f, 5, 1, 250, 60, 0.9f, 30, false));
        Weapons.Add(BuildWeapon(holder, 4, "Bouncer", Weapon_Attack_Type.Bounce, 500, 2.49f, 15, 3, 180, 15, 0.5f, 15, false));
        SelectWeapon = BuildSelectWeaponEntry(holder);
        ShopItem = BuildShopEntry(holder);
        DamageLabel = Label(holder, "DamageLabel");
        // The label's node took the holder's layer from Node, so it is moved onto the UI layer
        // afterwards.
        DamageLabel.gameObject.layer = UiLayer;
    }

    static (Vector3, Vector3) Block(float z, float width, float height)
    {
        // Centred at half its height so its bottom sits on the floor top at y = 0, 4 deep in x
        // like the floor, width along z: Block(5.5f, 2, 1.5f) is centred at (0, 0.75, 5.5) and
        // covers z 4.5 to 6.5, y 0 to 1.5.
        return (new Vector3(0, height / 2, z), new Vector3(4, height, width));
    }

    Rigidbody Limb(string name, Transform parent, Vector3 position, float mass, Vector3 boxSize, float sphereRadius = 0)
    {
        GameObject go = Node(name, parent, position);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = mass;
        // Every limb starts kinematic, so physics does not move it until that is turned off.
        body.isKinematic = true;
        if (sphereRadius > 0)
        {
            go.AddComponent<SphereCollider>().radius = sphereRadius;
        }
        else
        {
            go.AddComponent<BoxCollider>().size = boxSize;
        }
        // Every limb gets a CharacterPart; the head's is marked with isHead below.
        go.AddComponent<CharacterPart>();
        return body;
    }

    CharacterInformation BuildFighter(Transform holder)
    {
        GameObject root = Node("Fighter", holder);
        CharacterInformation info = root.AddComponent<CharacterInformation>();
        CharacterHealth health = root.AddComponent<CharacterHealth>();
        CharacterFighting fighting = root.AddComponent<CharacterFighting>();
        AIController ai = root.AddComponent<AIController>();
        CharacterMovement movement = root.AddComponent<CharacterMovement>();
        CharacterRotation rotation = root.AddComponent<CharacterRotation>();
        CharacterStep step = root.AddComponent<CharacterStep>();
        CharacterParticles particles = root.AddComponent<CharacterParticles>();
        CharacterRenderer look = root.AddComponent<CharacterRenderer>();
        TweenPosition tweener = root.AddComponent<TweenPosition>();
        tweener.duration = 0.8f;
        tweener.enabled = false;

        // About 2 units tall: feet at the root's y, head top near y = 2; about 280 in mass, so a
        // bullet's knockback (1500) or a punch's sends the body back a few units a second.
        Rigidbody hip = Limb("Hip", root.transform, new Vector3(0, 1f, 0), 60, new Vector3(0.25f, 0.25f, 0.3f));
        hip.gameObject.AddComponent<CharacterStayInDimension>().type = CharacterStayInDimension.Type.position;
        // Heights traced: hip at y 1, torso 1.35, head 1.8 with radius 0.18 reaching 1.98; leg
        // 0.7, knee 0.33, foot 0.06 with a 0.12 tall box reaching down to 0. The masses add up to
        // 276.
        Rigidbody torso = Limb("Torso", hip.transform, new Vector3(0, 0.35f, 0), 45, new Vector3(0.22f, 0.45f, 0.28f));
        Rigidbody head = Limb("Head", torso.transform, new Vector3(0, 0.45f, 0), 15, Vector3.zero, 0.18f);
        Fields.Set(head.GetComponent<CharacterPart>(), "isHead", true);
        // Left limbs sit on +z and right ones on -z: arms 0.05 to each side of the torso, legs
        // 0.07 to each side of the hip.
        Rigidbody leftArm = Limb("LeftArm", torso.transform, new Vector3(0, 0.03f, 0.05f), 15, new Vector3(0.12f, 0.33f, 0.12f));
        Rigidbody leftElbow = Limb("LeftElbow", leftArm.transform, new Vector3(0, -0.33f, 0), 12, new Vector3(0.1f, 0.22f, 0.1f));
        Rigidbody leftHand = Limb("LeftHand", leftElbow.transform, new Vector3(0, -0.21f, 0), 9, Vector3.zero, 0.08f);
        Rigidbody rightArm = Limb("RightArm", torso.transform, new Vector3(0, 0.03f, -0.05f), 15, new Vector3(0.12f, 0.33f, 0.12f));
        Rigidbody rightElbow = Limb("RightElbow", rightArm.transform, new Vector3(0, -0.33f, 0), 12, new Vector3(0.1f, 0.22f, 0.1f));
        Rigidbody rightHand = Limb("RightHand", rightElbow.transform, new Vector3(0, -0.21f, 0), 9, Vector3.zero, 0.08f);
        Rigidbody leftLeg = Limb("LeftLeg", hip.transform, new Vector3(0, -0.3f, 0.07f), 18, new Vector3(0.14f, 0.37f, 0.14f));
        Rigidbody leftKnee = Limb("LeftKnee", leftLeg.transform, new Vector3(0, -0.37f, 0), 15, new Vector3(0.12f, 0.3f, 0.12f));
        Rigidbody leftFoot = Limb("LeftFoot", leftKnee.transform, new Vector3(0, -0.27f, 0), 9, new Vector3(0.14f, 0.12f, 0.26f));
        Rigidbody rightLeg = Limb("RightLeg", hip.transform, new Vector3(0, -0.3f, -0.07f), 18, new Vector3(0.14f, 0.37f, 0.14f));
        Rigidbody rightKnee = Limb("RightKnee", rightLeg.transform, new Vector3(0, -0.37f, 0), 15, new Vector3(0.12f, 0.3f, 0.12f));
        Rigidbody rightFoot = Limb("RightFoot", rightKnee.transform, new Vector3(0, -0.27f, 0), 9, new Vector3(0.14f, 0.12f, 0.26f));
        // Only the feet get PartCheckCollision.
        leftFoot.gameObject.AddComponent<PartCheckCollision>();
        rightFoot.gameObject.AddComponent<PartCheckCollision>();
        // These knee joints are handed to CharacterStep below as leftKnee and rightKnee.
        CharacterJoint leftKneeJoint = leftKnee.gameObject.AddComponent<CharacterJoint>();
        CharacterJoint rightKneeJoint = rightKnee.gameObject.AddComponent<CharacterJoint>();

        // The aim helper follows the torso's position only, so its axes stay the world's.
        GameObject aimObject = Node("AimHelper", root.transform, new Vector3(0, 1.35f, 0));
        AimHelper aim = aimObject.AddComponent<AimHelper>();
        aimObject.AddComponent<FollowTransform>().transformToFollow = torso.transform;
        // The aim target sits 3 units along -z, screen right, and the aim position 0.1 above the
        // helper.
        aim.aimTarget = Node("AimTarget", aimObject.transform, new Vector3(0, 0, -3)).transform;
        aim.aimPosition = Node("AimPosition", aimObject.transform, new Vector3(0, 0.1f, 0)).transform;
        aim.aimAccuracy = 3;

        // Both hands and both knees can punch, sharing the aim helper and a 0.3 force multiplier.
        foreach (Rigidbody puncher in new[] { leftHand, rightHand, leftKnee, rightKnee })
        {
            CharacterPunch punch = puncher.gameObject.AddComponent<CharacterPunch>();
            punch.aimHelper = aim;
            punch.forceMultiplier = 0.3f;
        }

        // The crown sits 0.3 above the head centre, near y 2.1; the head sprite sits at the
        // centre.
        GameObject crown = Node("Crown", head.transform, new Vector3(0, 0.3f, 0));
        crown.AddComponent<SpriteRenderer>();
        SpriteRenderer headSprite = Node("HeadSprite", head.transform).AddComponent<SpriteRenderer>();

        // Saved frozen, as CharacterInformation.Freeze leaves it: the countdown's end unfreezes it.
        info.freeze = true;
        info.headTransform = head.transform;
        // mainRig is the hip, whose position the ui command prints; the holder rig is the right
        // elbow, with holdPosition just under the right hand.
        info.mainRig = hip;
        info.holderRig = rightElbow;
        info.tweener = tweener;
        info.crown = crown;
        info.aimHelper = aim;
        // Members set through Fields.Set are reached by name, non-public ones included; the rest
        // are assigned directly.
        Fields.Set(info, "characterRenderer", look);

        Fields.Set(health, "info", info);
        Fields.Set(health, "fighting", fighting);

        fighting.aimHelper = aim;
        fighting.holdPosition = Node("HoldPosition", rightHand.transform, new Vector3(0, -0.05f, 0)).transform;
        fighting.punchForce = 60;
        fighting.punchTime = 0.25f;
        // The curve rises from 0 to 1 over the first fifth, holds until 0.7, then falls back to 0
        // at 1.
        fighting.punchCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.7f, 1), new Keyframe(1, 0));
        Fields.Set(fighting, "leftHand", leftHand);
        Fields.Set(fighting, "rightHand", rightHand);
        Fields.Set(fighting, "leftKnee", leftKnee);
        Fields.Set(fighting, "torso", torso);
        Fields.Set(fighting, "info", info);

        Fields.Set(ai, "info", info);
        Fields.Set(ai, "aimHelper", aim);
        Fields.Set(ai, "fighting", fighting);
        Fields.Set(ai, "health", health);
        Fields.Set(ai, "movement", movement);
        Fields.Set(ai, "step", step);
        // Ranges are 1.3 for punching and 7 for the gun.
        Fields.Set(ai, "punchRange", 1.3f);
        Fields.Set(ai, "gunRange", 7f);

        rotation.rotationForce = 2;
        Fields.Set(rotation, "hip", hip);

        Fields.Set(step, "leftLeg", leftLeg);
        Fields.Set(step, "rightLeg", rightLeg);
        Fields.Set(step, "leftElbow", leftElbow);
        Fields.Set(step, "leftHand", leftHand);
        Fields.Set(step, "rightElbow", rightElbow);
        Fields.Set(step, "rightHand", rightHand);
        Fields.Set(step, "leftKnee", leftKneeJoint);
        Fields.Set(step, "rightKnee", rightKneeJoint);
        Fields.Set(step, "torque", 1500f);
        Fields.Set(step, "force", 1500f);
        Fields.Set(step, "info", info);
        // CharacterStep takes the hip as a Transform, whereas CharacterRotation above gets its
        // Rigidbody.
        Fields.Set(step, "hip", hip.transform);

        Transform effects = Node("Particles", root.transform).transform;
        particles.fallOutEffect = Particles(effects, "FallOut");
        particles.footEffect = Particles(effects, "Foot");
        particles.jumpEffect = Particles(effects, "Jump");
        particles.punchEffect = Particles(effects, "Punch");
        particles.takeDamageEffect = Particles(effects, "TakeDamage");
        // Effects hang under Particles except the heal, one unit up, and the immortal effect,
        // which is parented to the hip so it moves with the body.
        particles.healEffect = Particles(effects, "Heal", new Vector3(0, 1, 0));
        particles.immoEffect = Particles(hip.transform, "Immortal");
        particles.freezeEffect = Particles(effects, "Freeze");

        Transform lines = Node("Lines", root.transform).transform;
        look.baseColor = Color.white;
        // One line per chain, parts listed from the body outward, the order Line copies into
        // PartRenderer.
        look.lines = new[]
        {
            Line(lines, "Spine", hip, torso, head),
            Line(lines, "LeftArm", torso, leftArm, leftElbow, leftHand),
            Line(lines, "RightArm", torso, rightArm, rightElbow, rightHand),
            Line(lines, "LeftLeg", hip, leftLeg, leftKnee, leftFoot),
            Line(lines, "RightLeg", hip, rightLeg, rightKnee, rightFoot),
        };
        look.sprites = new[] { headSprite };
        return info;
    }

    static LineRenderer Line(Transform parent, string name, params Rigidbody[] parts)
    {
        GameObject go = Node(name, parent);
        LineRenderer line = go.AddComponent<LineRenderer>();
        PartRenderer part = go.AddComponent<PartRenderer>();
        // transforms keeps the parts in the order given.
        part.transforms = new Transform[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            part.transforms[i] = parts[i].transform;
        }
        return line;
    }

    static Map BuildMap(Transform holder, int id, int backgroundID, (Vector3 position, Vector3 size)[] platforms)
    {
        // Map objects are named Map0, Map1 and Map2 by id.
        GameObject root = Node("Map" + id, holder);
        Map map = root.AddComponent<Map>();
        // The next wave slides the level in from z = -100 while the spawn points stay where the
        // fighters must land, so the tweener moves a child that holds the level's colliders.
        GameObject ground = Node("Ground", root.transform);
        TweenPosition tweener = ground.AddComponent<TweenPosition>();
        tweener.duration = 0.8f;
        tweener.enabled = false;
        map.id = id;
        map.backgroundID = backgroundID;
        map.tweener = tweener;
        // The floor is centred at y -0.5 and one unit tall, so its top is y = 0; 24 long, z -12 to
        // 12, and 4 deep in x.
        Solid(ground.transform, "Floor", new Vector3(0, -0.5f, 0), new Vector3(4, 1, 24));
        for (int i = 0; i < platforms.Length; i++)
        {
            Solid(ground.transform, "Platform" + i, platforms[i].position, platforms[i].size);
        }
        // Kill zones go under Ground, so they move with the sliding level.
        KillZones(ground.transform);
        // Spawn points sit 0.3 above the floor at z 3, -3, 8 and -8.
        map.spawnPosition = new[]
        {
            Node("Spawn0", root.transform, new Vector3(0, 0.3f, 3)).transform,
            Node("Spawn1", root.transform, new Vector3(0, 0.3f, -3)).transform,
            Node("Spawn2", root.transform, new Vector3(0, 0.3f, 8)).transform,
            Node("Spawn3", root.transform, new Vector3(0, 0.3f, -8)).transform,
        };
        return map;
    }

    // Screen right is -z, so the left edge is at +z.
    public static void KillZones(Transform parent)
    {
        // Side zones cover z 15 to 17, three units past the floor ends, and y -15 to 25; Top and
        // Bottom cover z -17 to 17 at y 24 to 26 and -11 to -9. Unity only accepts the KillOnTouch
        // tag if the project defines it.
        Solid(parent, "Left", new Vector3(0, 5, 16), new Vector3(6, 40, 2)).gameObject.tag = "KillOnTouch";
        Solid(parent, "Right", new Vector3(0, 5, -16), new Vector3(6, 40, 2)).gameObject.tag = "KillOnTouch";
        Solid(parent, "Top", new Vector3(0, 25, 0), new Vector3(6, 2, 34)).gameObject.tag = "KillOnTouch";
        Solid(parent, "Bottom", new Vector3(0, -10, 0), new Vector3(6, 2, 34)).gameObject.tag = "KillOnTouch";
    }

    static T BuildBullet<T>(Transform holder, string name, float speed) where T : Bullet, new()
    {
        GameObject go = Node(name, holder);
        Rigidbody body = go.AddComponent<Rigidbody>();
        // No gravity on the projectile body; mass 0.1 and a 0.06 radius sphere.
        body.useGravity = false;
        body.mass = 0.1f;
        go.AddComponent<SphereCollider>().radius = 0.06f;
        T bullet = go.AddComponent<T>();
        bullet.speed = speed;
        bullet.hitpar = Particles(go.transform, "HitParticle");
        // Every bullet gets destroyMe with deathtimer 3.
        go.AddComponent<destroyMe>().deathtimer = 3;
        return bullet;
    }

    static Explosion BuildExplosion(Transform parent, float radius, float damage)
    {
        GameObject go = Node("Explosion", parent);
        // The explosion lives on its own child named Explosion, with its AudioSource and
        // ParticleSystem on that object; force 4000 and screen shake 4 hold for both callers.
        Explosion explosion = go.AddComponent<Explosion>();
        explosion.source = go.AddComponent<AudioSource>();
        Fields.Set(explosion, "particle", go.AddComponent<ParticleSystem>());
        explosion.radius = radius;
        explosion.force = 4000;
        explosion.damage = damage;
        explosion.screenShakeForce = 4;
        return explosion;
    }

    static Grenade BuildGrenade(Transform holder)
    {
        GameObject go = Node("Grenade", holder);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 1;
        go.AddComponent<SphereCollider>().radius = 0.12f;
        Grenade grenade = go.AddComponent<Grenade>();
        grenade.speed = 5;
        Fields.Set(grenade, "bounceCount", 1);
        // The grenade's explosion has radius 4 and damage 0, set by name on the grenade.
        Fields.Set(grenade, "explode", BuildExplosion(go.transform, 4, 0));
        return grenade;
    }

    static GameObject BuildExplodingBox(Transform holder)
    {
        GameObject go = Node("ExplodingBox", holder);
        go.AddComponent<Rigidbody>().mass = 10;
        go.AddComponent<BoxCollider>().size = Vector3.one;
        go.AddComponent<BombCrate>();
        // The box's explosion, radius 6 and damage 75, is built as a child of the box.
        BuildExplosion(go.transform, 6, 75);
        return go;
    }

    // The barrel points along the weapon's local x (Game spawns weapons turned 90 degrees about y).
    Weapon BuildWeapon(Transform holder, int id, string itemName, Weapon_Attack_Type type, int priceCoin, float priceInapp,
        int baseAmmo, int upgradeAmmo, int priceUpgrade, float damage, float shootCooldown, float recoilForce, bool laser)
    {
        GameObject go = Node("Weapon" + id, holder);
        go.AddComponent<Rigidbody>().mass = 5;
        // The collider spans x -0.4 to 0.4, so the muzzle at 0.45 sits just past the barrel end.
        go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.2f, 0.1f);
        go.AddComponent<CharacterStayInDimension>().type = CharacterStayInDimension.Type.position;
        Weapon weapon = go.AddComponent<Weapon>();
        weapon.id = id;
        weapon.itemName = itemName;
        weapon.priceCoin = priceCoin;
        weapon.priceInapp = priceInapp;
        weapon.baseAmmo = baseAmmo;
        weapon.upgradeAmmo = upgradeAmmo;
        weapon.priceUpgrade = priceUpgrade;
        weapon.damage = damage;
        weapon.shootCooldown = shootCooldown;
        weapon.recoilForce = recoilForce;
        weapon.sprName = "weapon" + id;
        weapon.sku = "weapon" + id;
        Fields.Set(weapon, "attackType", type);
        // Every weapon gets 5 shots for Multiple and 3 for Burst, whatever its own type.
        Fields.Set(weapon, "multipleShotCount", 5);
        Fields.Set(weapon, "burstShotCount", 3);

        GameObject muzzle = Node("Muzzle", go.transform, new Vector3(0.45f, 0.05f, 0));
        // Turned 90 degrees about y, the muzzle's forward (+z) points along the weapon's +x, the
        // barrel.
        muzzle.transform.localRotation = Quaternion.Euler(0, 90, 0);
        weapon.muzzleTransform = muzzle.transform;
        Particles(muzzle.transform, "MuzzleFlash");
        if (type == Weapon_Attack_Type.Grenade)
        {
            weapon.grenadePrefab = Grenade;
        }
        else
        {
            // Bounce weapons fire the bounce bullet and all other non-grenade types the plain one;
            // both fields are already set by the constructor.
            weapon.bulletPrefab = type == Weapon_Attack_Type.Bounce ? BounceBullet : Bullet;
        }

        if (laser)
        {
            GameObject beam = Node("Laser", go.transform);
            Laser l = beam.AddComponent<Laser>();
            l.laserbeam = beam.AddComponent<LineRenderer>();
            // The laser starts at the muzzle's point and LaserEnd sits 20 along its x, matching
            // maxLaserDistance.
            l.startRaycastPoint = Node("LaserStart", go.transform, new Vector3(0.45f, 0.05f, 0)).transform;
            l.endLaser = Node("LaserEnd", l.startRaycastPoint, new Vector3(20, 0, 0)).transform;
            l.maxLaserDistance = 20;
        }
        return weapon;
    }

    static SelectWeaponPrefab BuildSelectWeaponEntry(Transform holder)
    {
        GameObject go = Node("SelectWeaponItem", holder);
        // The layer is set before the children are made, so Node gives each child the UI layer
        // too.
        go.layer = UiLayer;
        SelectWeaponPrefab entry = go.AddComponent<SelectWeaponPrefab>();
        go.AddComponent<UISprite>();
        entry.sprIcon = Sprite(go.transform, "Icon", -60, 0);
        entry.lbName = Label(go.transform, "Name", "", 0, 10);
        entry.lbLevel = Label(Node("LevelGroup", go.transform, new Vector3(0, -15, 0)).transform, "Level");
        entry.tickicon = Label(go.transform, "Tick", "(chosen)", 60, 0).gameObject;
        // The entry's own UIButton calls its ClickItem.
        OnClick(entry, entry, "ClickItem");
        return entry;
    }

    static ShopItemPrefab BuildShopEntry(Transform holder)
    {
        GameObject go = Node("ShopItem", holder);
        // Set first here too, so the icon and labels inherit the UI layer.
        go.layer = UiLayer;
        ShopItemPrefab entry = go.AddComponent<ShopItemPrefab>();
        go.AddComponent<UISprite>();
        entry.sprIcon = Sprite(go.transform, "Icon");
        entry.lbName = Label(go.transform, "Name", "", 0, -30);
        entry.usingObject = Label(go.transform, "Using", "(equipped)", 0, 30).gameObject;
        OnClick(entry, entry, "ClickItem");
        return entry;
    }
}
