// When an object's sprite is loaded: with the object (NONE), in one scene (SCN), with an animation (FLY).
public enum PACKGROUP
{
	NONE,
	SCN,
	FLY
}
