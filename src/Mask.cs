public class Mask
{
	public int m_offset;
	public int m_size;
	public byte[] m_data;

	/// <summary>
	/// Clearing first means a zero m_offset leaves no data from an earlier load.
	/// </summary>
	public void LoadContent(Asset asset)
	{
		m_data = null;
		if (m_offset == 0)
			return;
		asset.Seek(m_offset);
		m_data = asset.ReadBytes(m_size);
	}

	public void UnloadContent()
	{
		m_data = null;
	}
}
