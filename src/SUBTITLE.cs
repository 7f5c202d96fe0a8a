// NONE comes first: Localization.GetSubtitleDuration holds every other mode at least two seconds.
public enum SUBTITLE
{
	NONE,
	SLOW,
	FAST,
	MANUAL
}
