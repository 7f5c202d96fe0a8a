// The temper an animation is played with (how its talking frames are picked).
public enum PROFILE
{
	NEUTRAL,
	ANGRY,
	ARROGANT,
	CALM,
	HYSTERIC,
	MODEST,
	NERVOUS,
	PROUD,
	SHY
}
