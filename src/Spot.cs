/// <summary>
/// One timed point of a path, with a position, a speed and how long it lasts.
/// </summary>
public class Spot
{
  public string name;
  public int x;
  public int y;
  public int speed;
  public float duration;

  public Spot()
  {
  }
}
