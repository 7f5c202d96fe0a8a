/// <summary>
/// Tracks progress along spots by index, elapsed time and a pause flag; Restart and Stop both
/// return to the first spot unpaused.
/// </summary>
public class SpotPath
{
  public Spot[] spots;
  public int currentIndex;
  public float wait;
  public float elapsed;
  public bool paused;

  public SpotPath()
  {
  }

  public void Restart()
  {
    this.currentIndex = 0;
    this.elapsed = 0.0f;
    this.paused = false;
  }

  public void Stop()
  {
    this.currentIndex = 0;
    this.elapsed = 0.0f;
    this.paused = false;
  }

  public void TogglePause()
  {
    this.paused = !this.paused;
  }
}
