using System.Collections.Generic;
using System.IO;

/// <summary>
/// A conversation: a tree of sentences under a root (m_root) that has no text of its own.
/// </summary>
public class Dialog
{
	public string m_uid;
	public Sentence m_root;
	// Sentences a talk opens with at random when the root has no choice to show.
	public int[] m_openingIds;
	// Run when it starts and when it ends.
	public Script m_onStart;
	public Script m_onEnd;

	public Sentence FindSentence( int id )
	{
		return m_root.FindSentence( id );
	}

	public void Reset( )
	{
		List<Sentence> sentences = Sentences();
		for( int i = 0; i < sentences.Count; i ++ )
		{
			sentences[i].m_isShown = sentences[i].m_shownAtStart;
			sentences[i].m_wasSaid = false;
			sentences[i].m_paragraph = 0;
		}
	}

	/// <summary>
	/// Writes what is shown and said by sentence id, since the order of the tree may be shuffled
	/// differently when the save is read.
	/// </summary>
	public void Save( Stream stream )
	{
		List<Sentence> sentences = Sentences();
		G.WriteShort( stream, sentences.Count );
		for( int i = 0; i < sentences.Count; i ++ )
		{
			G.WriteShort( stream, sentences[i].m_id );
			G.WriteBool( stream, sentences[i].m_isShown );
			G.WriteBool( stream, sentences[i].m_wasSaid );
		}
	}

	public void Restore( Asset asset )
	{
		int count = asset.ReadShort();
		for( int i = 0; i < count; i ++ )
		{
			Sentence sentence = FindSentence( asset.ReadShort() );
			sentence.m_isShown = asset.ReadBool();
			sentence.m_wasSaid = asset.ReadBool();
		}
	}

	// Every sentence of the tree below the root.
	private List<Sentence> Sentences( )
	{
		List<Sentence> sentences = new List<Sentence>();
		AddChildren( m_root, sentences );
		return sentences;
	}

	private void AddChildren( Sentence parent, List<Sentence> sentences )
	{
		if( parent.m_children == null )
			return;
		for( int i = 0; i < parent.m_children.Length; i ++ )
		{
			sentences.Add( parent.m_children[i] );
			AddChildren( parent.m_children[i], sentences );
		}
	}
}
