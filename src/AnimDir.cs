/// <summary>
/// One facing of an animation. _34 holds one of the eight constants below.
/// </summary>
public class AnimDir
{
	public const int COUNT = 8;
	public const int LEFT = 0;
	public const int RIGHT = 1;
	public const int FRONT = 2;
	public const int BACK = 3;
	public const int FL = 4;
	public const int FR = 5;
	public const int BL = 6;
	public const int BR = 7;
	public int _34;
	public Frame[] _406;

	public int __224()
	{
		return _406.Length;
	}

	/// <summary>
	/// An unknown _34 yields an empty name.
	/// </summary>
	public string __225()
	{
		switch (_34)
		{
			case LEFT:
				return "LEFT";
			case RIGHT:
				return "RIGHT";
			case FRONT:
				return "FRONT";
			case BACK:
				return "BACK";
			case FL:
				return "FL";
			case FR:
				return "FR";
			case BL:
				return "BL";
			case BR:
				return "BR";
			default:
				return string.Empty;
		}
	}
}
