public class Mask
{
	public int _414;
	public int _415;
	public byte[] _416;

	/// <summary>
	/// Clearing first means a zero _414 leaves no data from an earlier load.
	/// </summary>
	public void __53(Asset asset)
	{
		_416 = null;
		if (_414 == 0)
			return;
		asset.__2(_414);
		_416 = asset.__6(_415);
	}

	public void __54()
	{
		_416 = null;
	}
}
