/// <summary>
/// One facing of an animation. m_direction holds one of the eight constants below.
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
	public int m_direction;
	public Frame[] m_frames;

	public int GetFrameCount()
	{
		return m_frames.Length;
	}

	/// <summary>
	/// An unknown m_direction yields an empty name.
	/// </summary>
	public string GetName()
	{
		switch (m_direction)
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
