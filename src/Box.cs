using System.Collections.Generic;

/// <summary>
/// A step of the game's story: a puzzle the player solves or a destiny the scripts settle. A box
/// starts once every box it waits on (m_waitsOn) is resolved; resolving it (Resolve) runs its script and
/// starts the boxes that wait on it (m_nextBoxes, its outcomes).
/// </summary>
public class Box
{
	public enum TYPE
	{
		PUZZLE,
		DESTINY
	}

	public int m_id;
	public TYPE m_type;
	// The resolve script runs quietly: no sounds, no pick-up effect, a jump cuts without fade and
	// without enter/exit events (Script.IsBoxInactive reads it together with IsResolving).
	public bool m_isSilent;
	public Box[] m_waitsOn = new Box[0];
	// A destiny keeps its candidates here until it is settled; then only the chosen one is left.
	public Box[] m_nextBoxes = new Box[0];
	public bool m_isStarted;
	public bool m_isResolved;

	// Every box that waits on this one, as read; m_nextBoxes starts from it on a new game.
	public Box[] m_outcomes = new Box[0];
	public Script m_onResolve;
	private bool m_resolving;

	/// <summary>
	/// True while the box runs its resolve script.
	/// </summary>
	public bool IsResolving( )
	{
		return m_resolving;
	}

	/// <summary>
	/// Resolves the box once: the dialog choices waiting on its success are shown, its script runs,
	/// then the boxes that waited on it start when nothing else holds them. A destiny's outcome
	/// starts only once it is settled on one of them (Scenario.Update settles it at random when no
	/// one did).
	/// </summary>
	public void Resolve( )
	{
		if( m_isResolved )
			return;
		m_isResolved = true;
		List<Sentence> sentences = G.Game.m_onSuccessSentences;
		for( int i = 0; i < sentences.Count; i ++ )
		{
			if( sentences[i].m_onSuccess == m_id )
				sentences[i].m_isShown = true;
		}
		m_resolving = true;
		m_onResolve.Run();
		m_resolving = false;
		for( int i = 0; i < m_nextBoxes.Length; i ++ )
			m_nextBoxes[i].TryStart();
	}

	/// <summary>
	/// Starts the box when all it waits on are resolved and every destiny among them is settled on
	/// this box.
	/// </summary>
	public void TryStart( )
	{
		if( m_isStarted || m_isResolved )
			return;
		for( int i = 0; i < m_waitsOn.Length; i ++ )
		{
			Box wait = m_waitsOn[i];
			if( wait.m_isResolved == false )
				return;
			if( wait.m_type == TYPE.DESTINY && ( wait.m_nextBoxes.Length != 1 || wait.m_nextBoxes[0] != this ) )
				return;
		}
		m_isStarted = true;
	}
}
