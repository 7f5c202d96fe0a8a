/// <summary>
/// A handler of a Scene, Obj or Player: the script runs on events of type _55 whose two
/// parameters match _631 and _632 ("*" matches any).
/// </summary>
public class UserEvent
{
	public int _55;
	public string _631 = string.Empty;
	public string _632 = string.Empty;
	public Script _50 = new Script();
}
