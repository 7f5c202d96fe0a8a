/// <summary>
/// A named game variable; its value is text ("0" until something sets it).
/// </summary>
public class Variable
{
	public string _290 = string.Empty;
	public string _633 = "0";

	public void __30( )
	{
		_633 = "0";
	}
}
