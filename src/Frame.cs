/// <summary>
/// One animation frame. Obj loads and unloads its mask only while m_isMaskShared is false.
/// </summary>
public class Frame
{
	public int m_index;
	public int m_sameFrameIndex;
	public Rectangle m_rect;
	public bool m_isMaskShared;
	public Mask m_mask;
	public Sprite m_sprite;
	public Rectangle m_source;
	public bool m_isRotated;
	public bool m_isFlipped;
	public Rectangle[] m_subObjRects;
}
