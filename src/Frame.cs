/// <summary>
/// One animation frame. Obj loads and unloads its mask only while _409 is false.
/// </summary>
public class Frame
{
	public int _7;
	public int _407;
	public Rectangle _408;
	public bool _409;
	public Mask _410;
	public Sprite m_sprite;
	public Rectangle m_source;
	public bool _411;
	public bool _412;
	public Rectangle[] _413;
}
