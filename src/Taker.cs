/// <summary>
/// A taken object flying from where it was taken (m_x, m_y) to the inventory. m_startTime is the time
/// its flight started; 0 while it waits, negative while it is the first one queued.
/// </summary>
public class Taker
{
	public float m_startTime;
	public int m_x;
	public int m_y;
	public Obj m_obj;
}
