/// <summary>
/// The options' graphics quality, toggled between the two: HIGH runs at G.HighFrameRate, LOW at
/// G.LowFrameRate.
/// </summary>
public enum QUALITY
{
	HIGH,
	LOW
}
