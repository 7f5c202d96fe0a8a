/// <summary>
/// A label area of a scene, in pixels, with its title and two flags (Game.LoadScene).
/// </summary>
public class SceneLabel
{
	public Scene _529;
	public string _290;
	public int _297;
	public int _298;
	public int _16;
	public int _17;
	public Term _386;
	public bool _530;
	public bool _531;

	// The horizontal centre in pixels.
	public int __290( )
	{
		return _297 + _16 / 2;
	}
}
