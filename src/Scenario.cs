using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The boxes of the game's story, as the game data lists them: a 16-bit count, then for each box
/// its 32-bit id, its type byte, its silent flag, a 16-bit count of the boxes it waits on and their
/// 32-bit ids, and the script it runs when resolved.
/// </summary>
public class Scenario
{
	private Box[] m_boxes = new Box[0];
	private Dictionary<int, Box> m_boxById = new Dictionary<int, Box>();

	/// <summary>
	/// Reads the boxes; the ids a box waits on may name boxes further on, so they are joined once
	/// all are read. The outcomes of a box are the boxes that wait on it, in file order.
	/// </summary>
	public void __51( Asset asset )
	{
		m_boxes = new Box[asset.ReadShort()];
		m_boxById = new Dictionary<int, Box>( m_boxes.Length );
		int[][] waitIds = new int[m_boxes.Length][];
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = new Box();
			box._34 = asset.ReadInt();
			box._55 = ( Box.TYPE )asset.ReadByte();
			box._444 = asset.ReadBool();
			waitIds[i] = new int[asset.ReadShort()];
			for( int j = 0; j < waitIds[i].Length; j ++ )
				waitIds[i][j] = asset.ReadInt();
			box.m_onResolve = asset.ReadScript();
			box.m_onResolve.box = box;
			m_boxes[i] = box;
			m_boxById.Add( box._34, box );
		}

		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i]._441 = Array.ConvertAll( waitIds[i], id => m_boxById[id] );
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			box.m_outcomes = Array.FindAll( m_boxes, b => Array.IndexOf( b._441, box ) != -1 );
			box._442 = box.m_outcomes;
		}
	}

	/// <summary>
	/// New-game state: nothing resolved, every destiny open again, the boxes that wait on nothing
	/// started.
	/// </summary>
	public void __30( )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			m_boxes[i]._293 = false;
			m_boxes[i]._446 = false;
			m_boxes[i]._442 = m_boxes[i].m_outcomes;
		}
		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i].TryStart();
	}

	public void __31( Stream stream )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			G.WriteBool( stream, box._293 );
			G.WriteBool( stream, box._446 );
			G.WriteShort( stream, box._442.Length );
			for( int j = 0; j < box._442.Length; j ++ )
				G.WriteInt( stream, box._442[j]._34 );
		}
	}

	public void __32( Asset asset )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			box._293 = asset.ReadBool();
			box._446 = asset.ReadBool();
			box._442 = new Box[asset.ReadShort()];
			for( int j = 0; j < box._442.Length; j ++ )
				box._442[j] = __245( asset.ReadInt() );
		}
	}

	/// <summary>
	/// A resolved destiny that nobody settled picks one of its outcomes at random; then the boxes
	/// whose waits are over start.
	/// </summary>
	public void __28( )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			if( box._55 == Box.TYPE.DESTINY && box._446 && box._442.Length > 1 )
				box._442 = new Box[] { box._442[G.Random( box._442.Length )] };
		}
		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i].TryStart();
	}

	public Box __245( int id )
	{
		Box box;
		if( m_boxById.TryGetValue( id, out box ) == false )
			return null;
		return box;
	}

	/// <summary>
	/// The success command: resolves a started box. A box not started stays as it is and the logs
	/// tell which boxes it still waits on.
	/// </summary>
	public void __27( int id )
	{
		Box box = __245( id );
		if( box == null )
			return;
		if( box._293 == false )
		{
			string waits = string.Empty;
			for( int i = 0; i < box._441.Length; i ++ )
			{
				if( box._441[i]._446 == false )
					waits = waits + box._441[i]._34 + ",";
			}
			string text = "success failed (box not started) #" + box._34 + "/" + waits;
			G.Log( text );
			G.Game.Log( text );
			return;
		}
		G.Game.Log( "success ok #" + box._34 );
		box.__27();
	}
}
