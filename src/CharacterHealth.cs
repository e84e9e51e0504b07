/*
 * Holds a character's health and decides which hits count, applying headshot and reduction
 * multipliers and crediting kills. TakeDamage checks its guards in order, lowers health, updates
 * the bar and calls Die once health reaches zero. Die drops the weapon, credits a killer and
 * raises OnStickmanDie. Respawn restores the state that the guards depend on.
 */
using UnityEngine;

public class CharacterHealth : MonoBehaviour
{
    public float currentHealth;
    [HideInInspector]
    float maxHealth = 100;
    public float sinceSpawn;
    public float sinceDamage;

    public bool CanTakeDamage = true;

    float headshotMultiplier = 1.8f;
    public float damageReduceMultiplier = 1;

    [SerializeField]
    CharacterInformation info;
    [SerializeField]
    CharacterFighting fighting;
    public UISprite sprHealthBar;

	public bool EndingGame;

    public System.Action<CharacterInformation, float> OnStickmanTakeDamage;
    public System.Action<CharacterInformation, CharacterInformation> OnStickmanDie;
	private float sinceLastEnemyAttack;
	private CharacterInformation lastEnemyAttack;

    // Update is called once per frame
    void Update()
    {
        sinceSpawn += Time.deltaTime;
        sinceDamage += Time.deltaTime;

        
        sinceLastEnemyAttack += Time.deltaTime;
    }

    public void SetMaxHealth(float value)
    {
        maxHealth = value;
    }

    /// <summary>
    /// Several guards silently reject hits: the first 0.5 s after spawn, a dead character,
    /// non-positive damage, CanTakeDamage false and EndingGame. Hits within 0.1 s of the last one
    /// are also rejected unless the damage is at least 500, which lets the 1000-damage kill-zone
    /// hit from CharacterPart through. Mission progress records damage before the headshot
    /// multiplier.
    /// </summary>
    public void TakeDamage(float damage, CharacterInformation attacker, bool isHeadShot)
    {

        if (sinceSpawn < 0.5f) return;

        if (!info.isAlive) return;
        if (damage <= 0) return;

        if (sinceDamage <= 0.1f && damage < 500) return;

        if (!CanTakeDamage) return;

		if (EndingGame) return;

        if(attacker == Game.instance.playerController.info)
        {
            Game.instance.dailyMission.AddMissionProgress(MissionType.DealDamage, damage);
			if (isHeadShot)
            {
                Game.instance.dailyMission.AddMissionProgress(MissionType.Headshot, 1);
            }
		}

        info.ShowHit();

        sinceDamage = 0;



        info.PlayGetHit();

        if(attacker != null)
		{
            sinceLastEnemyAttack = 0;
            lastEnemyAttack = attacker;
		}

        if (isHeadShot)
        {
            // For example, a 15-damage punch to the head becomes 27 before damageReduceMultiplier
            // is applied. OnStickmanTakeDamage receives 27, not the reduced value.
            damage *= headshotMultiplier;

            if (attacker != null)
            {
                attacker.headShots++;
            }
        }

        // Demo characters lose no health but still reach the death check below.
        if (!info.isDemo)
        {
            currentHealth -= damage * damageReduceMultiplier;

            Game.instance.damageDisplay.OnTakeDamage(damage * damageReduceMultiplier, isHeadShot, info.headTransform.position);
        }
        ShowHealthBar();

        if (currentHealth <= 0)
        {
            Die(attacker);
        }

        OnStickmanTakeDamage?.Invoke(attacker, damage);
    }

    public void Die(CharacterInformation attacker)
    {
        info.PlayDie();
        info.isAlive = false;

        fighting.DropWeapon();

        CharacterInformation killer = null;

        if (attacker != null)
        {
            attacker.kills++;
            killer = attacker;
            
        }
		else if(lastEnemyAttack != null && sinceLastEnemyAttack < 5)
		{
            lastEnemyAttack.kills++;
            killer = lastEnemyAttack;
        }

        

        OnStickmanDie?.Invoke(info, killer);
    }

    public void Respawn(float newHealth)
    {
        sinceLastEnemyAttack = 0;
        lastEnemyAttack = null;

        info.isAlive = true;

        // A newHealth of zero or less keeps the previous maximum.
        if (newHealth > 0)
            maxHealth = newHealth;

        currentHealth = maxHealth;

        sinceSpawn = 0;
        sinceDamage = 0;

        info.isFallen = 0;
        ShowHealthBar();
    }

    public void HealStickman()
	{
        currentHealth = maxHealth;
        ShowHealthBar();
	}

    void ShowHealthBar()
	{
        if (sprHealthBar != null)
            sprHealthBar.fillAmount = currentHealth / maxHealth;
	}
}
