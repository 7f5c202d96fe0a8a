// NONE comes first: Localization.__208 holds every other mode at least two seconds.
public enum SUBTITLE
{
	NONE,
	SLOW,
	FAST,
	MANUAL
}
