/// <summary>
/// A timer that script commands queue on the current scene (Scene.m_delays); the scene counts it down
/// and acts when it is due. Type 1 fires the scene event named m_name. Type 2 moves goal m_name from
/// state m_fromState to state m_toState (-1 ends the goal), but only if the goal is still in m_fromState by then.
/// </summary>
public class Delay
{
	public int m_type;
	public string m_name;
	public int m_fromState;
	public int m_toState;
	// Seconds left until the delay is due.
	public float m_time;

	public Delay( int type, float seconds, string name )
	{
		m_type = type;
		m_time = seconds;
		m_name = name;
	}
}
