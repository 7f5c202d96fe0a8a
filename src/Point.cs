/// <summary>
/// Mutable integer x,y pair; Zero holds (0, 0).
/// </summary>
public struct Point
{
	public int x;
	public int y;
	public static Point Zero = new Point(0, 0);

	public Point(int xx, int yy)
	{
		x = xx;
		y = yy;
	}
}
