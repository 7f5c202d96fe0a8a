/// <summary>
/// An action waiting on an object's walk: command _55 (CMD) at stage _292 (1 waits for arrival,
/// 2 for the action animation _44 to reach frame _368: -2 its own trigger frame, -1 its end).
/// </summary>
public class Message
{
	public int _55;
	public int _292;
	public Player _366;
	public SceneObj _422;
	public Anim _44;
	// The direction to face, -1 for none.
	public int _367 = -1;
	public int _368 = -2;
	public Goal _369;
	public int _370;
	public string _31 = string.Empty;
	public int _344;
	public SceneLabel m_label;
	public SceneDoor m_door;
	public Obj m_objA;
	public Obj m_objB;
	public SubObj m_subObj;
	public bool m_twice;
	public string m_post = string.Empty;
}
