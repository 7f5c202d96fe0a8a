using System.Collections.Generic;

/// <summary>
/// A 16-pixel cell of an object's walk sheet, column _498 and row _58, with what the data gives
/// it (Game.LoadScene): flags, speeds, bridges, edges and the actions done from it.
/// </summary>
public class SceneCell
{
	public SceneObj _422;
	public string _290;
	public int _498;
	public int _58;
	public bool _499;
	public bool _500;
	public List<int> _501;
	public string _502;
	public bool[] _503 = new bool[8];
	public string _504;
	public float _505;
	public float _506;
	public string _507;
	public int _508;
	public string _509;
	public int _510;
	public string _511;
	public int _512;
	public string _513;
	public int _514;
	public string _515;
	public int _516;
	public string _517;
	public int _518;
	public string _519;
	public string _520;
	public int _521;
	public string _522;
	public int _523;
	public string _524;
	public string _525;
	public int _526;
	public string _527;
	public int _528;

	// The centre x in pixels.
	public int __287( )
	{
		return _498 * 16 + 8;
	}

	// The centre y in pixels.
	public int __288( )
	{
		return _58 * 16 + 8;
	}
}
