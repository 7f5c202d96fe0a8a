/// <summary>
/// A named part of an Obj, looked up through Obj.FindSubObj.
/// </summary>
public class SubObj
{
	public Obj m_obj;
	public string m_name;
	public Term m_title;
}
