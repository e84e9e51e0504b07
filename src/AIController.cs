/*
 * Drives a computer-controlled fighter every frame. After a start delay, it picks a free weapon to
 * fetch while unarmed and an enemy to fight. It then moves toward the weapon or holds a distance
 * band from the enemy, aims, and attacks. Damage events from the character's health are tallied
 * per enemy in damageInfos, and a periodic check switches the target to the heaviest hitter.
 * RegisterEnemies must run before Update gets past the delay, because enemy selection walks
 * listEnemy and the tallies are built there. All motion, jumping and attacking goes through the
 * sibling character components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIController : MonoBehaviour
{
	[SerializeField] CharacterInformation info;
	[SerializeField] AimHelper aimHelper;
	[SerializeField] CharacterFighting fighting;
	[SerializeField] CharacterHealth health;

	[SerializeField] CharacterRotation rotation;
	[SerializeField] CharacterMovement movement;
	[SerializeField] CharacterStep step;

	[Header("AI Proccessing")]
	CharacterInformation[] listEnemy;
	AIController[] otherAIs;

	[SerializeField] float punchRange;
	[SerializeField] float gunRange;

	[SerializeField] float sinceCheckDamage;
	/// <summary>
	/// Random fraction in [0.2, 0.5] chosen in RegisterEnemies; it sets how wide the distance band
	/// in KeepRangeWithStickman is.
	/// </summary>
	float rangeDelta;
	/// <summary>
	/// True only on frames where KeepRangeWithStickman left the AI standing inside its band.
	/// </summary>
	bool canAttack;
	[SerializeField] DamageInfomation[] damageInfos;
	CharacterInformation targetEnemy;
	Weapon targetWeapon;

	/// <summary>
	/// startDelay holds off all behaviour; delayCheck makes the first damage check come 3 seconds
	/// after that, and later ones every 2.
	/// </summary>
	float startDelay = 2f;
	float delayCheck = 3f;

	Transform specialTarget;

	/// <summary>
	/// Preferred spacing: gunRange when armed, otherwise punchRange.
	/// </summary>
	float playingRange
	{
		get
		{
			return fighting.hasWeapon ? gunRange : punchRange;
		}
	}

	void Awake()
	{
		// Subscribed here and removed in OnDestroy, so tallies fill only while this component
		// lives.
		health.OnStickmanTakeDamage += OnStickmanTakeDamage;
	}
	void Update()
	{
		if(info.freeze)
        {
			return;
        }
		// The countdown pauses while frozen; ResetDelay restarts it at 2 seconds.
		if(startDelay > 0)
        {
			startDelay -= Time.deltaTime;
			return;
        }
		if (info.isAlive)
		{
			if (!fighting.hasWeapon)
			{
				// Re-picked every frame while unarmed, so the AI switches to whichever free weapon
				// is closest now.
				targetWeapon = GetTargetWeapon();
			}
			if (targetEnemy == null || !targetEnemy.isAlive)
			{
				targetEnemy = GetNearestTargetEnemy();
			}
			
			delayCheck -= Time.deltaTime;
			// Every 2 seconds the rival turns on whoever hurt it most since the last check and the
			// damage tallies are cleared, except in demo mode where they keep growing.
			if(delayCheck <= 0)
            {
				delayCheck = 2;		
				if(!info.isDemo)
				{
					CharacterInformation attacker = GetMostDamageEnemy();
					if (attacker != null)
					{
						targetEnemy = attacker;
					}
				}
          	}

			if(targetEnemy == null || !targetEnemy.isAlive)
			{
				step.StopRunAnimation();
				return;
			}
			//jump randomly
			if (UnityEngine.Random.Range(0, 1000) < 3 || info.wallNormal != Vector3.zero)
			{
				AIJump();
			}
			if (info.isDemo && UnityEngine.Random.Range(0, 1000) < 6)
			{
				AIJump();
			}
			//step by step
			if (specialTarget != null)
            {
            }
			else if (!fighting.hasWeapon && targetWeapon != null)
			{
				ToTargetWeapon();
				// A weapon above the body and within punchRange on x is reached by jumping.
				if (targetWeapon.transform.position.y > info.mainRig.position.y)
				{
					if (Mathf.Abs(targetWeapon.transform.position.x - info.mainRig.position.x) < punchRange)
					{
						AIJump();
					}
				}
			}
			else if(targetEnemy != null)
			{
				KeepRangeWithStickman();
			}

			if (targetEnemy != null)
			{
				AimTargetStickman(targetEnemy.mainRig.position);
				// An armed AI fires while standing in its band; otherwise, armed or not, it
				// attacks whenever the target is closer than punchRange in 3D.
				if (fighting.hasWeapon && canAttack)
				{
					AttackTargetStickman();
				}
				else if(Vector3.Distance(info.mainRig.position, targetEnemy.mainRig.position) < punchRange)
                {
					AttackTargetStickman();
				}
			}
		}
	}
	void OnDestroy()
    {
		if(health != null)
        {
			health.OnStickmanTakeDamage -= OnStickmanTakeDamage;
		}
	}
	void OnStickmanTakeDamage(CharacterInformation attacker, float damage)
    {
		// Damage with no attacker, or from a character with no entry, is not counted; only the
		// first matching entry grows.
		if(attacker == null)
        {
			return;
        }
		foreach( DamageInfomation i in damageInfos)
        {
			if(i.attacker == attacker)
            {
				i.totalDamage += damage;
				break;
            }
        }
    }
	public void ResetDelay()
	{
		startDelay = 2;
	}
	public void RegisterEnemies(CharacterInformation[] inputList)
	{
		listEnemy = inputList;
		// Tallies are rebuilt from zero, one per enemy in list order, discarding earlier totals.
		damageInfos = new DamageInfomation[listEnemy.Length];
		for(int i = 0; i < listEnemy.Length; i++)
        {
			damageInfos[i] = new DamageInfomation(listEnemy[i]);
		}
		rangeDelta = UnityEngine.Random.Range(0.2f, 0.5f);
	}
	/// <summary>
	/// Returns the enemy with the strictly largest tally, the earliest on ties, or null if nobody
	/// did damage, and zeroes each tally it passes except the character's own. Example: tallies 0,
	/// 12, 12 return the second enemy.
	/// </summary>
	CharacterInformation GetMostDamageEnemy()
    {
		float damage = 0;
		CharacterInformation e = null;

		foreach (DamageInfomation i in damageInfos)
		{
			if(i.attacker == info)
            {
				continue;
            }
			if (i.totalDamage > damage)
			{
				damage = i.totalDamage;
				e = i.attacker;
			}
			i.Reset();
		}
		sinceCheckDamage = 0;
		return e;
	}
	/// <summary>
	/// Picks a living enemy other than itself uniformly at random, not by distance; null when none
	/// remain.
	/// </summary>
	CharacterInformation GetNearestTargetEnemy()
    {
		List<CharacterInformation> listTargetEnemy = new List<CharacterInformation>();

		foreach (CharacterInformation e in listEnemy)
		{
			if (e != info && e.isAlive == true)
			{
				listTargetEnemy.Add(e);
			}
		}
		if(listTargetEnemy.Count == 0)
        {
			return null;
        }
		return listTargetEnemy[UnityEngine.Random.Range(0,listTargetEnemy.Count)];
    }
	/// <summary>
	/// Scans every Weapon in the scene and returns the closest one with no owner, above y = -6.5
	/// and nearer than 1000 units; null if none.
	/// </summary>
	Weapon GetTargetWeapon()
	{
		float minDistance = 1000;
		Weapon weapon = null;
		Weapon[] allWeapon = GameObject.FindObjectsOfType<Weapon>();
		foreach (Weapon w in allWeapon)
		{
			if (w.owner != null)
			{
				continue;
			}

			if (w.transform.position.y > -6.5f)
			{
				float d = Vector3.Distance(info.mainRig.position, w.transform.position);
				if (d < minDistance)
				{
					weapon = w;
					minDistance = d;

				}
			}
		}
		return weapon;
	}
	/// <summary>
	/// Uses only z separation. Below playingRange*(1-rangeDelta)*collided it backs away, above
	/// playingRange*(1+rangeDelta)*collided it approaches, and between these it stops. Example:
	/// punchRange 1, rangeDelta 0.3 and unarmed give a band of 0.7 to 1.3. Within half a second of
	/// a punch, collided is 2 and the band becomes 1.4 to 2.6, so the AI retreats after hitting.
	/// </summary>
	void KeepRangeWithStickman()
	{
		if (targetEnemy != null)
		{
			float distance = Mathf.Abs(targetEnemy.mainRig.position.z - info.mainRig.position.z);
			float result = 0;
			float collided = 1f;
			if(!fighting.hasWeapon)
            {
				if (fighting.sincePunch < 0.5)
				{
					collided = 2;
				}
				else
				{
					collided = 1;
				}
			}

			if (distance < playingRange*(1- rangeDelta)*collided)
			{
				result = -1;
			}
			else if (distance > playingRange * (1 + rangeDelta) * collided)
			{
				result = 1;
			}
			// Mathf.Sign gives +1 for zero; multiplying by result turns approach into retreat, or
			// into no move.
			float move = Mathf.Sign(targetEnemy.mainRig.position.z - info.mainRig.position.z);
			move *= result;
			if (move != 0)
			{
				step.PlayRunAnimation();
				movement.Move(move);
				CheckWallToJump(move);
				canAttack = false;
			}
			else
			{
				step.StopRunAnimation();
				canAttack = true;
			}
		}
	}
	void ToTargetWeapon()
	{
		// Runs along z toward the weapon with no stopping distance, jumping if a wall was touched
		// within 0.4 seconds.
		float move = Mathf.Sign(targetWeapon.transform.position.z - info.mainRig.transform.position.z);

		step.PlayRunAnimation();
		movement.Move(move);
		CheckWallToJump(move);
	}
	void AimTargetStickman(Vector3 target)
	{
		aimHelper.TargetAim(targetEnemy.mainRig.transform.position);
	}
	void AttackTargetStickman()
	{
		if (UnityEngine.Random.Range(0, 1000) < 3)
		{
			AIJump();
		}
		fighting.Attack();
	}
	void CheckWallToJump(float side)
	{
		if (info.sinceWall < 0.4f)
		{
			AIJump();
		}
	}
	/// <summary>
	/// Refuses within 0.2 seconds of the last jump. A jump from the ground, within 0.2 seconds of
	/// leaving it, or off a wall sets jumpTick to 1, allowing one more mid-air jump. Setting
	/// sinceGrounded and sinceWall to 1 stops the same grace window from firing again.
	/// </summary>
	void AIJump()
	{
		if (info.sinceJumped < 0.2f)
		{
			return;
		}

		// A wall contact older than the last ground contact no longer counts as a wall to jump
		// from.
		if (info.sinceWall > info.sinceGrounded)
		{
			info.wallNormal = Vector3.zero;
		}

		if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero)
		{
			info.sinceGrounded = 1;
			info.sinceWall = 1;
			info.sinceJumped = 0;
			if (info.wallNormal != Vector3.zero)
			{
				info.wallNormal = Vector3.zero;
			}
			info.jumpTick = 1;
			movement.Jump(false, false);
		}
		else if (info.jumpTick > 0)
		{
			info.sinceGrounded = 1;
			info.sinceWall = 1;
			info.sinceJumped = 0;
			info.jumpTick--;
			movement.Jump(false, false);
		}
	}
}
/// <summary>
/// Damage one attacker dealt since the last check; serializable, so the tallies show in the
/// inspector.
/// </summary>
[Serializable]
public class DamageInfomation
{
	public CharacterInformation attacker;
	public float totalDamage;
	public DamageInfomation(CharacterInformation attacker)
	{
		this.attacker = attacker;
		this.totalDamage = 0;
	}
	public void Reset()
    {
		this.totalDamage = 0;
    }
}
