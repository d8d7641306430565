/// <summary>
/// Argument positions inside one result command, counted per command from OFC (the target
/// member) at 0; each *_MAX is the argument count of its command.
/// </summary>
public enum BATTLE5_ARG
{
	OFC = 0,
	ICM_DMG = 1,
	IAA = 2,
	IATT = 3,
	EC = 4,
	BL = 5,
	NPA = 6,
	NPD = 7,
	DMG_MAX = 8,
	ICM_HEAL = 1,
	UAA = 2,
	UATT = 3,
	HEAL_MAX = 4,
	BENM = 1,
	BT = 2,
	BC = 3,
	BCM = 4,
	BR = 6,
	BAA = 7,
	BATT = 8,
	BUFF_MAX = 9,
	URCM = 1,
	RCL = 2,
	RC = 3,
	BUFF_RELEASE_MAX = 4
}
