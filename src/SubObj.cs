/// <summary>
/// A named part of an Obj, looked up through Obj.__217.
/// </summary>
public class SubObj
{
	public Obj _397;
	public string _290;
	public Term _386;
}
