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
	public void Load( Asset asset )
	{
		m_boxes = new Box[asset.ReadShort()];
		m_boxById = new Dictionary<int, Box>( m_boxes.Length );
		int[][] waitIds = new int[m_boxes.Length][];
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = new Box();
			box.m_id = asset.ReadInt();
			box.m_type = ( Box.TYPE )asset.ReadByte();
			box.m_isSilent = asset.ReadBool();
			waitIds[i] = new int[asset.ReadShort()];
			for( int j = 0; j < waitIds[i].Length; j ++ )
				waitIds[i][j] = asset.ReadInt();
			box.m_onResolve = asset.ReadScript();
			box.m_onResolve.box = box;
			m_boxes[i] = box;
			m_boxById.Add( box.m_id, box );
		}

		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i].m_waitsOn = Array.ConvertAll( waitIds[i], id => m_boxById[id] );
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			box.m_outcomes = Array.FindAll( m_boxes, b => Array.IndexOf( b.m_waitsOn, box ) != -1 );
			box.m_nextBoxes = box.m_outcomes;
		}
	}

	/// <summary>
	/// New-game state: nothing resolved, every destiny open again, the boxes that wait on nothing
	/// started.
	/// </summary>
	public void Reset( )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			m_boxes[i].m_isStarted = false;
			m_boxes[i].m_isResolved = false;
			m_boxes[i].m_nextBoxes = m_boxes[i].m_outcomes;
		}
		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i].TryStart();
	}

	public void Save( Stream stream )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			G.WriteBool( stream, box.m_isStarted );
			G.WriteBool( stream, box.m_isResolved );
			G.WriteShort( stream, box.m_nextBoxes.Length );
			for( int j = 0; j < box.m_nextBoxes.Length; j ++ )
				G.WriteInt( stream, box.m_nextBoxes[j].m_id );
		}
	}

	public void Restore( Asset asset )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			box.m_isStarted = asset.ReadBool();
			box.m_isResolved = asset.ReadBool();
			box.m_nextBoxes = new Box[asset.ReadShort()];
			for( int j = 0; j < box.m_nextBoxes.Length; j ++ )
				box.m_nextBoxes[j] = FindBox( asset.ReadInt() );
		}
	}

	/// <summary>
	/// A resolved destiny that nobody settled picks one of its outcomes at random; then the boxes
	/// whose waits are over start.
	/// </summary>
	public void Update( )
	{
		for( int i = 0; i < m_boxes.Length; i ++ )
		{
			Box box = m_boxes[i];
			if( box.m_type == Box.TYPE.DESTINY && box.m_isResolved && box.m_nextBoxes.Length > 1 )
				box.m_nextBoxes = new Box[] { box.m_nextBoxes[G.Random( box.m_nextBoxes.Length )] };
		}
		for( int i = 0; i < m_boxes.Length; i ++ )
			m_boxes[i].TryStart();
	}

	public Box FindBox( int id )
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
	public void Resolve( int id )
	{
		Box box = FindBox( id );
		if( box == null )
			return;
		if( box.m_isStarted == false )
		{
			string waits = string.Empty;
			for( int i = 0; i < box.m_waitsOn.Length; i ++ )
			{
				if( box.m_waitsOn[i].m_isResolved == false )
					waits = waits + box.m_waitsOn[i].m_id + ",";
			}
			string text = "success failed (box not started) #" + box.m_id + "/" + waits;
			G.Log( text );
			G.Game.Log( text );
			return;
		}
		G.Game.Log( "success ok #" + box.m_id );
		box.Resolve();
	}
}
