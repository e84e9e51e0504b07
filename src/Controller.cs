/*
 * Turns one player's joystick and button input into actions for a character. SetControl must run
 * first: it binds the game, the character and its sibling components, and hooks weapon changes to
 * the punch/shoot icons. FixedUpdate then aims at the nearest living opponent, moves, sits or
 * jumps, and repeats attacks while the attack button is held. canControl, switched by
 * ShowController and HideController, gates all of this. Power-up calls spend stored counts for a
 * heal, temporary immortality or a timed freeze of every other player.
 */
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
	CharacterMovement movement;
	public CharacterInformation info;

	CharacterStep step;
	CharacterRotation rotation;
	AimHelper aimHelper;
	CharacterFighting fighting;

	bool holdAttack;

	public GameJoystick moveJoystick;
	Coroutine worldFreezeCoro;

	Game game;
	bool canControl;
	bool stickUp;

	public GameObject punchIcon;
	public GameObject shootIcon;
	public void ShowAttackIcon(bool hasWeapon)
    {
		punchIcon.SetActive(!hasWeapon);
		shootIcon.SetActive(hasWeapon);
	}
	/// <summary>
	/// Without selfHide the object stays visible; only input is cut and a held attack is released.
	/// </summary>
	public void HideController(bool selfHide = false)
    {
		if(selfHide)
        {
			this.gameObject.SetActive(false);
		}
		holdAttack = false;
		canControl = false;
    }
	public void ShowController()
	{
		canControl = true;
		gameObject.SetActive(true);
	}
	void FixedUpdate()
	{
		if (info == null)
		{
			return;
		}
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
        {
			return;
        }
		AimAtNearestTarget();
		// Dead zone of 0.1; the joystick x is negated before Move.
		if (moveJoystick.Value.x > 0.1f || moveJoystick.Value.x < -0.1f)
		{
			step.PlayRunAnimation();
			movement.Move(-moveJoystick.Value.x);
		}
		else
		{
			step.StopRunAnimation();
		}
		// A nearly full down push sits; sitting takes priority over jumping. An upward push jumps
		// once, when it starts.
		if (moveJoystick.Value.y < -0.9f)
		{
			movement.Sit();
		}
		else if (moveJoystick.Value.y > 0.5f && !stickUp)
		{
			Jump();
		}
		// Remembering last step's push makes a held stick jump only once.
		stickUp = moveJoystick.Value.y > 0.5f;

		// A held button calls Attack on every physics step.
		if (holdAttack)
		{
			Attack();
		}
	}
    /// <summary>
    /// Aims at the closest living other player within 1000 units. With none, it aims 10 units along
    /// z from the aim point, toward -z when facing right.
    /// </summary>
    void AimAtNearestTarget()
    {
		float minDistance = 1000;
		CharacterInformation target = null;
		foreach(var e in game.players)
        {
			if(e == info)
            {
				continue;
            }
			if(!e.isAlive)
            {
				continue;
            }
			float distance = Vector3.Distance(info.mainRig.position, e.mainRig.position);
			if(distance <minDistance)
            {
				target = e;
				minDistance = distance;
            }
        }
		if(target != null)
        {
			 aimHelper.aimTarget.transform.position = target.mainRig.position;
		}
		else
        {
			float factor = rotation.lookingRight ? -1 : 1;
			aimHelper.TargetAim(aimHelper.aimPosition.position + new Vector3(0,0, factor * 10));
		}
	}
	public void SimpleCallAttack()
    {
		Attack();
    }
	public void Jump()
	{
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
		{
			return;
		}
		if (info.sinceWall > info.sinceGrounded)
		{
			info.wallNormal = Vector3.zero;
		}

		// Same rule as the AI jump: grounded, within 0.2 seconds of leaving ground, or on a wall
		// gives a jump plus one mid-air jump through jumpTick.
		if (info.isGrounded || info.sinceGrounded < 0.2f || info.wallNormal != Vector3.zero)
		{
			info.sinceGrounded = 1;
			info.sinceWall = 1;
			info.sinceJumped = 0;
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
	public void OnHoldButtonAttack()
	{
		holdAttack = true;
	}
	public void OnReleaseButtonAttack()
	{
		holdAttack = false;
	}
	void Attack()
    {
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
		{
			return;
		}
		if (fighting.hasWeapon)
        {
			// Counts one shoot mission step per call while armed, including each step of a held
			// button.
			game.dailyMission.AddMissionProgress(MissionType.Shoot, 1f);
		}
		fighting.Attack();
	}
	public void SetControl(CharacterInformation info, Game game)
	{
		this.game = game;
		aimHelper = info.GetComponentInChildren<AimHelper>();
		fighting = info.GetComponent<CharacterFighting>();
		fighting.OnWeaponChange += ShowAttackIcon;
		this.info = info;
		step = info.GetComponent<CharacterStep>();
		movement = info.GetComponent<CharacterMovement>();
		rotation = info.GetComponent<CharacterRotation>();
		if(info.crown != null)
        {
			info.crown.SetActive(true);
        }
		ShowAttackIcon(false);
	}
	public void Revive()
    {
		info.GetComponent<CharacterHealth>().Respawn(-1);
		info.Immortal(5f);
		ShowController();
	}
	public void UseHealthPowerUp()
    {
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
		{
			return;
		}
		if (PersistenData.HealPowerUps > 0)
        {
			UsePowerUp(0);
        }
    }
	public void UseImmoPowerUp()
	{
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
		{
			return;
		}
		if (PersistenData.ImmoPowerUps > 0)
		{
			UsePowerUp(1);
		}
	}
	public void UseFreezePowerUp()
	{
		if (!info.isAlive)
		{
			return;
		}
		if (!canControl)
		{
			return;
		}
		if (PersistenData.FreezePowerUps > 0)
		{
			UsePowerUp(2);
		}
	}

	/// <summary>
	/// Spends one charge without checking the count, which the Use...PowerUp methods do first; an
	/// unknown id changes nothing but still refreshes the count display.
	/// </summary>
	public void UsePowerUp(int id)
    {
		switch (id)
        {
			case 0:
				PersistenData.HealPowerUps--;
				info.Heal();
				break;
			case 1:
				PersistenData.ImmoPowerUps--;
				info.Immortal(5f);
				break;
			case 2:
				PersistenData.FreezePowerUps--;
				// A new freeze restarts the 3-second timer; the stopped run never unfreezes, but
				// the new one does at its end.
				if (worldFreezeCoro != null)
				{
					StopCoroutine(worldFreezeCoro);
				}					
				worldFreezeCoro = StartCoroutine(coroWorldFreeze(3f, info));
				break;
		}
		game.ingameUI.ShowPowerUpCount();
    }
	/// <summary>
	/// Freezes every player except the caster, waits, then unfreezes every non-caster listed in
	/// game.players at that time.
	/// </summary>
	IEnumerator coroWorldFreeze(float duration, CharacterInformation caster)
    {
		foreach(var i in game.players)
        {
			if(i != caster)
            {
				i.GetComponent<CharacterParticles>().PlayFreezeEffect(i.mainRig.position);
				i.Freeze(true);
			}
        }
		yield return new WaitForSeconds(duration);
		foreach (var i in game.players)
		{
			if (i != caster)
			{
				i.DeFreeze();
			}
		}
	}
}
