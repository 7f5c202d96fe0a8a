/// <summary>
/// A label area of a scene, in pixels, with its title and two flags (Game.LoadScene).
/// </summary>
public class SceneLabel
{
	public Scene m_scene;
	public string m_name;
	public int m_x;
	public int m_y;
	public int m_width;
	public int m_height;
	public Term m_title;
	public bool m_isTag;
	public bool m_secondFlag;

	// The horizontal centre in pixels.
	public int GetCentreX( )
	{
		return m_x + m_width / 2;
	}
}
