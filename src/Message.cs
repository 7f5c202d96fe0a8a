/// <summary>
/// An action waiting on an object's walk: command m_command (CMD) at stage m_stage (1 waits for arrival,
/// 2 for the action animation m_anim to reach frame m_triggerFrame: -2 its own trigger frame, -1 its end).
/// </summary>
public class Message
{
	public int m_command;
	public int m_stage;
	public Player m_player;
	public SceneObj m_sceneObj;
	public Anim m_anim;
	// The direction to face, -1 for none.
	public int m_direction = -1;
	public int m_triggerFrame = -2;
	public Goal m_goal;
	public int m_goalStateIndex;
	public string m_dialogUid = string.Empty;
	public int m_sentenceId;
	public SceneLabel m_label;
	public SceneDoor m_door;
	public Obj m_objA;
	public Obj m_objB;
	public SubObj m_subObj;
	public bool m_twice;
	public string m_post = string.Empty;
}
