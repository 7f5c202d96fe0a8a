using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Path search over a scene's grid of 16-pixel cells (columns by rows, row-major). A step goes to
/// any of the eight neighbours that is walkable (m_walkable), a diagonal only when both cells beside it
/// are walkable too, or over a bridge (m_bridges) to a cell that is not a neighbour, such as the far end
/// of a door. The path found is kept as cell pairs in m_pathCells, from the start cell to the target cell;
/// waypoints are the centres of those cells in 1/1000 pixel.
/// </summary>
public class Router
{
	/// <summary>
	/// The cells, by grid index, that a cell leads to without being their neighbour.
	/// </summary>
	public class Bridge
	{
		public List<int> m_cells = new List<int>();
	}

	// Neighbour steps: four straight ones first, then the four diagonals.
	private static readonly int[] s_stepX = new int[8] { -1, 1, 0, 0, -1, 1, -1, 1 };
	private static readonly int[] s_stepY = new int[8] { 0, 0, -1, 1, -1, -1, 1, 1 };
	private const int STRAIGHT = 10;
	private const int DIAGONAL = 14;
	private const int CLOSED = -2;

	public bool[] m_walkable;
	public Bridge[] m_bridges;
	// Path cells as column, row pairs, the start cell first.
	public List<int> m_pathCells = new List<int>();
	// Index of the last waypoint of the path.
	public int m_lastWaypointIndex;
	// Index of the waypoint being walked to.
	public int m_waypointIndex;
	// That waypoint in 1/1000 pixel.
	public int m_waypointX;
	public int m_waypointY;

	private int m_columns;
	private int m_rows;
	// Search state, taken by LoadContent and freed by UnloadContent.
	private int[] m_cost;
	private int[] m_from;
	private int[] m_heap;
	private int[] m_place;
	private int m_heapCount;

	public void Init( int columns, int rows )
	{
		m_columns = columns;
		m_rows = rows;
		m_walkable = new bool[columns * rows];
		m_bridges = new Bridge[columns * rows];
	}

	public void LoadContent( )
	{
		m_cost = new int[m_walkable.Length];
		m_from = new int[m_walkable.Length];
		m_heap = new int[m_walkable.Length];
		m_place = new int[m_walkable.Length];
		m_heapCount = 0;
	}

	public void UnloadContent( )
	{
		m_cost = null;
		m_from = null;
		m_heap = null;
		m_place = null;
		m_heapCount = 0;
		ClearPath();
	}

	/// <summary>
	/// Forgets the path found.
	/// </summary>
	public void ClearPath( )
	{
		m_pathCells.Clear();
		m_lastWaypointIndex = 0;
		m_waypointIndex = 0;
	}

	/// <summary>
	/// Looks for a path from the walker at (x1000, y1000), standing in cell (column, row), to the
	/// cell holding pixel (targetX, targetY). Answers 1 and sets the path when there is one, with the
	/// first waypoint the start cell's centre; answers 0 otherwise, leaving no path and the waypoint
	/// on the walker.
	/// </summary>
	public int FindPath( int x1000, int y1000, int column, int row, int targetX, int targetY )
	{
		ClearPath();
		m_waypointX = x1000;
		m_waypointY = y1000;
		int targetColumn = targetX / 16;
		int targetRow = targetY / 16;
		if( column < 0 || column >= m_columns || row < 0 || row >= m_rows )
			return 0;
		if( targetColumn < 0 || targetColumn >= m_columns || targetRow < 0 || targetRow >= m_rows )
			return 0;
		int start = row * m_columns + column;
		int target = targetRow * m_columns + targetColumn;
		if( Search( start, target ) == false )
			return 0;

		List<int> cells = new List<int>();
		for( int cell = target; cell != start; cell = m_from[cell] )
			cells.Add( cell );
		cells.Add( start );
		for( int i = cells.Count - 1; i >= 0; i -- )
		{
			m_pathCells.Add( cells[i] % m_columns );
			m_pathCells.Add( cells[i] / m_columns );
		}
		m_lastWaypointIndex = cells.Count - 1;
		m_waypointIndex = 0;
		SetWaypoint();
		return 1;
	}

	/// <summary>
	/// True when the waypoint ahead is within step (1/1000 pixel) of (x, y); the waypoint then moves
	/// on to the next one, unless it is the last.
	/// </summary>
	public bool HasReachedWaypoint( int x, int y, int step )
	{
		long dx = m_waypointX - x;
		long dy = m_waypointY - y;
		if( dx * dx + dy * dy > (long)step * step )
			return false;
		if( m_waypointIndex < m_lastWaypointIndex )
		{
			m_waypointIndex ++;
			SetWaypoint();
		}
		return true;
	}

	private void SetWaypoint( )
	{
		m_waypointX = m_pathCells[m_waypointIndex * 2] * 16000 + 8000;
		m_waypointY = m_pathCells[m_waypointIndex * 2 + 1] * 16000 + 8000;
	}

	// Cheapest path by Dijkstra's search: a straight step costs 10, a diagonal 14, a bridge ten
	// times the distance between its cells. The start cell need not be walkable.
	private bool Search( int start, int target )
	{
		if( start == target )
			return true;
		for( int i = 0; i < m_cost.Length; i ++ )
		{
			m_cost[i] = int.MaxValue;
			m_from[i] = -1;
			m_place[i] = -1;
		}
		m_heapCount = 0;
		m_cost[start] = 0;
		Push( start );
		while( m_heapCount > 0 )
		{
			int cell = Pop();
			if( cell == target )
				return true;
			int column = cell % m_columns;
			int row = cell / m_columns;
			for( int d = 0; d < 8; d ++ )
			{
				int c = column + s_stepX[d];
				int r = row + s_stepY[d];
				if( c < 0 || c >= m_columns || r < 0 || r >= m_rows )
					continue;
				int next = r * m_columns + c;
				if( m_walkable[next] == false )
					continue;
				if( d >= 4 && ( m_walkable[row * m_columns + c] == false || m_walkable[r * m_columns + column] == false ) )
					continue;
				Relax( cell, next, d < 4 ? STRAIGHT : DIAGONAL );
			}
			Bridge bridge = m_bridges[cell];
			if( bridge != null )
			{
				for( int i = 0; i < bridge.m_cells.Count; i ++ )
				{
					int next = bridge.m_cells[i];
					if( next < 0 || next >= m_walkable.Length || m_walkable[next] == false )
						continue;
					int dx = next % m_columns - column;
					int dy = next / m_columns - row;
					Relax( cell, next, (int)( Mathf.Sqrt( dx * dx + dy * dy ) * STRAIGHT ) );
				}
			}
		}
		return false;
	}

	private void Relax( int cell, int next, int cost )
	{
		if( m_place[next] == CLOSED )
			return;
		int total = m_cost[cell] + cost;
		if( total >= m_cost[next] )
			return;
		m_cost[next] = total;
		m_from[next] = cell;
		if( m_place[next] == -1 )
			Push( next );
		else
			SiftUp( m_place[next] );
	}

	// The open cells are kept in a binary heap ordered by cost; m_place holds each cell's slot in
	// it, -1 before it is reached and CLOSED once its cost is final.
	private void Push( int cell )
	{
		m_heap[m_heapCount] = cell;
		m_place[cell] = m_heapCount;
		m_heapCount ++;
		SiftUp( m_heapCount - 1 );
	}

	private int Pop( )
	{
		int cell = m_heap[0];
		m_place[cell] = CLOSED;
		m_heapCount --;
		if( m_heapCount > 0 )
		{
			m_heap[0] = m_heap[m_heapCount];
			m_place[m_heap[0]] = 0;
			SiftDown( 0 );
		}
		return cell;
	}

	private void SiftUp( int slot )
	{
		while( slot > 0 )
		{
			int parent = ( slot - 1 ) / 2;
			if( m_cost[m_heap[parent]] <= m_cost[m_heap[slot]] )
				break;
			Swap( slot, parent );
			slot = parent;
		}
	}

	private void SiftDown( int slot )
	{
		while( true )
		{
			int least = slot;
			int left = slot * 2 + 1;
			int right = left + 1;
			if( left < m_heapCount && m_cost[m_heap[left]] < m_cost[m_heap[least]] )
				least = left;
			if( right < m_heapCount && m_cost[m_heap[right]] < m_cost[m_heap[least]] )
				least = right;
			if( least == slot )
				break;
			Swap( slot, least );
			slot = least;
		}
	}

	private void Swap( int a, int b )
	{
		int cell = m_heap[a];
		m_heap[a] = m_heap[b];
		m_heap[b] = cell;
		m_place[m_heap[a]] = a;
		m_place[m_heap[b]] = b;
	}
}
