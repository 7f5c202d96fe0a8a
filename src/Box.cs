using System.Collections.Generic;

/// <summary>
/// A step of the game's story: a puzzle the player solves or a destiny the scripts settle. A box
/// starts once every box it waits on (_441) is resolved; resolving it (__27) runs its script and
/// starts the boxes that wait on it (_442, its outcomes).
/// </summary>
public class Box
{
	public enum TYPE
	{
		PUZZLE,
		DESTINY
	}

	public int _34;
	public TYPE _55;
	// The resolve script runs quietly: no sounds, no pick-up effect, a jump cuts without fade and
	// without enter/exit events (Script.__324 reads it together with __248).
	public bool _444;
	public Box[] _441 = new Box[0];
	// A destiny keeps its candidates here until it is settled; then only the chosen one is left.
	public Box[] _442 = new Box[0];
	public bool _293;
	public bool _446;

	// Every box that waits on this one, as read; _442 starts from it on a new game.
	public Box[] m_outcomes = new Box[0];
	public Script m_onResolve;
	private bool m_resolving;

	/// <summary>
	/// True while the box runs its resolve script.
	/// </summary>
	public bool __248( )
	{
		return m_resolving;
	}

	/// <summary>
	/// Resolves the box once: the dialog choices waiting on its success are shown, its script runs,
	/// then the boxes that waited on it start when nothing else holds them. A destiny's outcome
	/// starts only once it is settled on one of them (Scenario.__28 settles it at random when no
	/// one did).
	/// </summary>
	public void __27( )
	{
		if( _446 )
			return;
		_446 = true;
		List<Sentence> sentences = G.Game.m_onSuccessSentences;
		for( int i = 0; i < sentences.Count; i ++ )
		{
			if( sentences[i].m_onSuccess == _34 )
				sentences[i]._51 = true;
		}
		m_resolving = true;
		m_onResolve.__323();
		m_resolving = false;
		for( int i = 0; i < _442.Length; i ++ )
			_442[i].TryStart();
	}

	/// <summary>
	/// Starts the box when all it waits on are resolved and every destiny among them is settled on
	/// this box.
	/// </summary>
	public void TryStart( )
	{
		if( _293 || _446 )
			return;
		for( int i = 0; i < _441.Length; i ++ )
		{
			Box wait = _441[i];
			if( wait._446 == false )
				return;
			if( wait._55 == TYPE.DESTINY && ( wait._442.Length != 1 || wait._442[0] != this ) )
				return;
		}
		_293 = true;
	}
}
