// How the view keeps the game's ratio on a screen of another: NONE fits the view to the screen;
// the others keep the ratio with bands at both ends, at the top or at the bottom.
public enum RATIOMODE
{
	NONE,
	BOTH,
	TOP,
	BOTTOM
}
