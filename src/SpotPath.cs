public class SpotPath
{
  public Spot[] _594;
  public int _7;
  public float _596;
  public float _595;
  public bool _597;

  public SpotPath()
  {
  }

  /// <summary>
  /// Restart and Stop reset the same state: first spot, zero elapsed, unpaused.
  /// </summary>
  public void Restart()
  {
    this._7 = 0;
    this._595 = 0.0f;
    this._597 = false;
  }

  public void Stop()
  {
    this._7 = 0;
    this._595 = 0.0f;
    this._597 = false;
  }

  public void __322()
  {
    this._597 = !this._597;
  }
}
