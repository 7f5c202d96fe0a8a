/// <summary>
/// One subtitle of a cinematic: its index _7, its text _8, shown from m_start to m_end seconds.
/// </summary>
public class CinematicText
{
	public int _7;
	public string _8;
	public float m_start;
	public float m_end;
}
