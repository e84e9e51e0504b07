/// <summary>
/// Mission kinds; used as table indexes and saved as ints, so order matters.
/// </summary>
public enum MissionType
{
	Kill,
	PickUpWeapon,
	DealDamage,
	Headshot,
	Run,
	Shoot,
	ClearWave
}
