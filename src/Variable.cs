/// <summary>
/// A named game variable; its value is text ("0" until something sets it).
/// </summary>
public class Variable
{
	public string m_name = string.Empty;
	public string m_value = "0";

	public void Reset( )
	{
		m_value = "0";
	}
}
