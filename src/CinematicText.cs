/// <summary>
/// One subtitle of a cinematic: its index m_index, its text m_text, shown from m_start to m_end seconds.
/// </summary>
public class CinematicText
{
	public int m_index;
	public string m_text;
	public float m_start;
	public float m_end;
}
