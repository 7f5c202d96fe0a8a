using System.Collections.Generic;
using System.IO;

/// <summary>
/// A conversation: a tree of sentences under a root (_29) that has no text of its own.
/// </summary>
public class Dialog
{
	public string _1;
	public Sentence _29;
	// Sentences a talk opens with at random when the root has no choice to show.
	public int[] _30;
	// Run when it starts and when it ends.
	public Script _27;
	public Script _28;

	public Sentence __33( int id )
	{
		return _29.__33( id );
	}

	public void __30( )
	{
		List<Sentence> sentences = Sentences();
		for( int i = 0; i < sentences.Count; i ++ )
		{
			sentences[i]._51 = sentences[i]._36;
			sentences[i]._52 = false;
			sentences[i].m_paragraph = 0;
		}
	}

	/// <summary>
	/// Writes what is shown and said by sentence id, since the order of the tree may be shuffled
	/// differently when the save is read.
	/// </summary>
	public void __31( Stream stream )
	{
		List<Sentence> sentences = Sentences();
		G.WriteShort( stream, sentences.Count );
		for( int i = 0; i < sentences.Count; i ++ )
		{
			G.WriteShort( stream, sentences[i]._34 );
			G.WriteBool( stream, sentences[i]._51 );
			G.WriteBool( stream, sentences[i]._52 );
		}
	}

	public void __32( Asset asset )
	{
		int count = asset.ReadShort();
		for( int i = 0; i < count; i ++ )
		{
			Sentence sentence = __33( asset.ReadShort() );
			sentence._51 = asset.ReadBool();
			sentence._52 = asset.ReadBool();
		}
	}

	// Every sentence of the tree below the root.
	private List<Sentence> Sentences( )
	{
		List<Sentence> sentences = new List<Sentence>();
		AddChildren( _29, sentences );
		return sentences;
	}

	private void AddChildren( Sentence parent, List<Sentence> sentences )
	{
		if( parent._4 == null )
			return;
		for( int i = 0; i < parent._4.Length; i ++ )
		{
			sentences.Add( parent._4[i] );
			AddChildren( parent._4[i], sentences );
		}
	}
}
