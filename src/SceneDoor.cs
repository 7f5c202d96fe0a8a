/// <summary>
/// A door area of a scene, in pixels, with its title.
/// </summary>
public class SceneDoor
{
	public Scene m_scene;
	public string m_name;
	public int m_x;
	public int m_y;
	public int m_width;
	public int m_height;
	public Term m_title;
}
