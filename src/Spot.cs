/// <summary>
/// One timed point of a path, with a position, a frame and how long it lasts.
/// </summary>
public class Spot
{
  public string _290;
  public int _297;
  public int _298;
  public int _598;
  public float _107;

  public Spot()
  {
  }
}
