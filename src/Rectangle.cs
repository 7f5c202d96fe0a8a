/// <summary>
/// Integer rectangle given by its top-left corner and size. Contains treats the right and bottom
/// edges as exclusive, so (0, 0, 16, 16) holds x from 0 to 15. Centre uses integer halves.
/// </summary>
public struct Rectangle
{
	public static Rectangle Zero = new Rectangle(0, 0, 0, 0);
	public int x;
	public int y;
	public int width;
	public int height;

	public Rectangle(int left, int top, int w, int h)
	{
		x = left;
		y = top;
		width = w;
		height = h;
	}

	public int Right()
	{
		return x + width;
	}

	public int Bottom()
	{
		return y + height;
	}

	public Point Centre()
	{
		return new Point(x + width / 2, y + height / 2);
	}

	public bool Contains(int xx, int yy)
	{
		if (xx >= x && xx < x + width && (yy >= y && yy < y + height))
			return true;
		return false;
	}
}
