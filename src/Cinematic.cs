using System.Collections.Generic;

/// <summary>
/// A cinematic as Game.LoadCinematic reads it: _5 in seconds, two strings per language (_2, _3), the
/// subtitles per language (_4) and a flag (_6).
/// </summary>
public class Cinematic
{
	public string _1;
	public string[] _2;
	public string[] _3;
	public List<CinematicText>[] _4;
	public float _5;
	public bool _6;
}
