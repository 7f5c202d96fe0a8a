/// <summary>
/// A taken object flying from where it was taken (_297, _298) to the inventory. _24 is the time
/// its flight started; 0 while it waits, negative while it is the first one queued.
/// </summary>
public class Taker
{
	public float _24;
	public int _297;
	public int _298;
	public Obj _397;
}
