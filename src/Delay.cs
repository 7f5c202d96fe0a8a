/// <summary>
/// A timer that script commands queue on the current scene (Scene._487); the scene counts it down
/// and acts when it is due. Type 1 fires the scene event named _290. Type 2 moves goal _290 from
/// state _496 to state _497 (-1 ends the goal), but only if the goal is still in _496 by then.
/// </summary>
public class Delay
{
	public int _55;
	public string _290;
	public int _496;
	public int _497;
	// Seconds left until the delay is due.
	public float m_time;

	public Delay( int type, float seconds, string name )
	{
		_55 = type;
		m_time = seconds;
		_290 = name;
	}
}
