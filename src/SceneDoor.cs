/// <summary>
/// A door area of a scene, in pixels, with its title.
/// </summary>
public class SceneDoor
{
	public Scene _529;
	public string _290;
	public int _297;
	public int _298;
	public int _16;
	public int _17;
	public Term _386;
}
