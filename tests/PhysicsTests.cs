/*
 * Checks the physics by playing the scene and watching fighters, weapons and projectiles. Most
 * tests use CalmFight to reach a quiet level where the computer does not drive the rivals, which
 * keeps positions predictable. A weapon equipped before start or spawned for the player is fired
 * with an attack click or a direct call, and health, owners and projectile counts are read after
 * short waits. Damage is observed through CharacterHealth, either its OnStickmanTakeDamage event
 * or currentHealth, and is also applied directly through CharacterPart and BombCrate.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The fight's physics as the scene plays it: hits, deaths, pickups, bullets and explosions.
public class PhysicsTests
{
    static CharacterHealth Health(CharacterInformation info) => info.GetComponent<CharacterHealth>();

    // Level 1-1 with idle rivals: the player at z 3, Enemy 3 at z 8, weapons falling at z -6, 0 and 6.
    static void CalmFight(int weapon = -1)
    {
        // A weapon id of 0 or more is bought and set in use in the start callback, so the player
        // enters the fight already holding it; the default of -1 skips both.
        Play.Start(() =>
        {
            if (weapon >= 0)
            {
                PersistenData.addNewPurchaseData("Weapon" + weapon);
                PersistenData.UseWeapon(weapon);
            }
        });
        // Set before the level is chosen, so it already holds when the fight starts.
        Play.Game.AllowComputer = false;
        Play.Do("click ButtonAdventure");
        Play.Fight("click Level1-1");
    }

    [Fact]
    public void EndlessFightWithNoInputHurtsAndKills()
    {
        Play.Start();
        Play.Do("click ButtonEndless");
        List<CharacterInformation> hurtByRival = new List<CharacterInformation>();
        foreach (CharacterInformation fighter in Play.Game.players)
        {
            // Only hits from a known attacker other than the fighter itself are counted, so
            // self-inflicted and attacker-less damage is ignored.
            Health(fighter).OnStickmanTakeDamage += (attacker, damage) =>
            {
                if (attacker != null && attacker != fighter)
                {
                    hurtByRival.Add(fighter);
                }
            };
        }
        // Continue and 3 s of countdown start the fight with nobody touching the controls. Within
        // 120, a rival must have hurt someone and someone must have died.
        Play.Do("click ButtonContinue", "wait 3");
        Assert.True(Play.Until(() => hurtByRival.Count > 0 && System.Array.Exists(Play.Game.players, p => !p.isAlive), 120));
    }

    [Fact]
    public void DroppedWeaponLandsStaysAndIsPickedUpOnTouch()
    {
        CalmFight();
        Play.Do("wait 3");
        // After 3 s the drops have landed. The one past z 4 is the drop at z 6, and the one below
        // z -4 is the drop at z -6.
        Weapon weapon = System.Array.Find(Object.FindObjectsOfType<Weapon>(), w => w.transform.position.z > 4);
        Weapon left = System.Array.Find(Object.FindObjectsOfType<Weapon>(), w => w.transform.position.z < -4);
        Vector3 landed = weapon.transform.position;
        // Landed means y between 0 and 1. Over the next 3 s the weapon must also move less than
        // 0.2 and have no owner.
        Assert.InRange(landed.y, 0, 1);
        Play.Do("wait 3");
        Assert.True(Vector3.Distance(landed, weapon.transform.position) < 0.2f);
        Assert.Null(weapon.owner);
        // A stick x of -1 walks the player from z 3 toward larger z, onto the weapon at z 6.
        Play.Do("stick -1 0");
        Assert.True(Play.Until(() => weapon.owner == Play.Player, 5));
        Play.Do("stick 0 0");
        Assert.True(left != null);
        Assert.True(Play.Until(() => left == null, 18), "the next drop clears what nobody picked up");
        Assert.Equal(Play.Player, weapon.owner);

        CharacterFighting fighting = Play.Player.GetComponent<CharacterFighting>();
        // After a drop and a second's wait, picking the same weapon up again must put every weapon
        // collider on the layer of the player's main rig 2.5 s later.
        fighting.DropWeapon();
        Play.Do("wait 1");
        fighting.PickupWeapon(weapon, false);
        Play.Do("wait 2.5");
        Assert.All(weapon.cols, c => Assert.Equal(Play.Player.mainRig.gameObject.layer, c.gameObject.layer));
    }

    [Fact]
    public void BulletHitTakesHealth()
    {
        // With weapon 0 in hand, players[2] is the rival expected in the line of fire.
        CalmFight(0);
        CharacterInformation target = Play.Game.players[2];
        CharacterInformation attacker = null;
        Health(target).OnStickmanTakeDamage += (by, damage) => attacker = by;
        // One attack must reach players[2] within 0.5 s, credit the player, leave the rival below
        // 100 and show a damage label of 20.
        Play.Do("wait 1", "click ButtonAttack", "wait 0.5");
        Assert.Equal(Play.Player, attacker);
        Assert.True(Health(target).currentHealth < 100);
        Assert.Contains("DamageDisplay/DamageLabel(Clone): 20", Play.Ui());
    }

    [Fact]
    public void BounceBulletHitsOnItsLastBounce()
    {
        CalmFight();
        Play.Game.SpawnWeapon(4, Play.Player, Vector3.zero, true);
        // Weapon 4 is given to the player, and its bullet exists only after the attack, so
        // bounceCount is set between the click and the wait.
        Play.Do("wait 1", "click ButtonAttack");
        // One bounce off the weapon lying at z 6, the last one on the rival at z 8.
        Fields.Set(Play.Find<BounceBullet>(), "bounceCount", 2);
        Play.Do("wait 0.5");
        Assert.True(Health(Play.Game.players[2]).currentHealth < 100);
    }

    [Fact]
    public void GrenadeAndExplodingBoxHurtAFighterNearThem()
    {
        // Weapon 3 fires a grenade. Within 2 s the target must lose health, and an Explosion with
        // nonzero damage must exist.
        CalmFight(3);
        CharacterInformation target = Play.Game.players[2];
        float before = Health(target).currentHealth;
        Play.Do("wait 1", "click ButtonAttack", "wait 2");
        Assert.True(Health(target).currentHealth < before);
        Assert.Contains(Object.FindObjectsOfType<Explosion>(), e => e.damage > 0);

        CharacterInformation other = Play.Game.players[3];
        before = Health(other).currentHealth;
        // A box from explodingBox is placed two units above the other rival's rig. After 0.1 s it
        // is blown with no attacker and must hurt that rival within another 0.1 s.
        GameObject box = Object.Instantiate(Play.Game.explodingBox, other.mainRig.position + new Vector3(0, 2, 0), Quaternion.identity);
        Play.Do("wait 0.1");
        box.GetComponent<BombCrate>().Blow(null);
        Play.Do("wait 0.1");
        Assert.True(Health(other).currentHealth < before);
    }

    [Fact]
    public void EachAttackTypeFiresItsProjectiles()
    {
        CalmFight();
        // Bullets expected per weapon id are 5 for id 1 and one for every other id. Only id 3 adds
        // a Grenade, and only id 4 a BounceBullet.
        int[] expected = { 1, 5, 1, 1, 1 };
        for (int id = 0; id < 5; id++)
        {
            Play.Game.SpawnWeapon(id, Play.Player, Vector3.zero, true);
            Play.Do("wait 1");
            // Calling SimpleCallAttack on the Controller fires without a button click. The 3 s
            // wait at the end keeps one weapon's projectiles out of the next weapon's count.
            Play.Find<Controller>().SimpleCallAttack();
            int shots = Object.FindObjectsOfType<Bullet>().Length;
            Assert.Equal(expected[id], shots);
            Assert.Equal(id == 3, Object.FindObjectOfType<Grenade>() != null);
            Assert.Equal(id == 4, Object.FindObjectOfType<BounceBullet>() != null);
            Play.Do("wait 3");
        }
    }

    [Fact]
    public void HeadshotsTakeMoreAndHitsWithinATenthOfASecondAreDropped()
    {
        CalmFight();
        CharacterInformation target = Play.Game.players[2];
        CharacterPart head = System.Array.Find(target.GetComponentsInChildren<CharacterPart>(), p => p.name == "Head");
        CharacterPart torso = System.Array.Find(target.GetComponentsInChildren<CharacterPart>(), p => p.name == "Torso");
        // The head and torso hits land in the same instant, so the torso hit falls inside the
        // tenth of a second and is dropped. That leaves 64, checked to three decimals, and one
        // headshot counted.
        head.TakeDamage(20, Play.Player, Vector3.zero);
        torso.TakeDamage(20, Play.Player, Vector3.zero);
        Assert.Equal(64, Health(target).currentHealth, 3);
        Assert.Equal(1, Play.Player.headShots);
        Play.Do("wait 0.2");
        // 0.2 s later the same torso hit does count, taking exactly 20, from 64 to 44.
        torso.TakeDamage(20, Play.Player, Vector3.zero);
        Assert.Equal(44, Health(target).currentHealth, 3);
        // An attacker-less hit of 1000 kills the rival, yet the player's kill count still reads 1.
        torso.TakeDamage(1000, null, Vector3.zero);
        Assert.False(target.isAlive);
        Assert.Equal(1, Play.Player.kills);
    }
}
