/// <summary>
/// A handler of a Scene, Obj or Player: the script runs on events of type m_type whose two
/// parameters match m_param1 and m_param2 ("*" matches any).
/// </summary>
public class UserEvent
{
	public int m_type;
	public string m_param1 = string.Empty;
	public string m_param2 = string.Empty;
	public Script m_script = new Script();
}
