/*
 * Finds paths on a fixed 8 by 6 grid whose cells are child transforms named by one-based number.
 * Awake builds one record per cell, hides each marker and marks it usable unless its NavGrid says
 * disable. A cell's index is row times 8 plus column. CalculatePath sets each cell's cost to its
 * Manhattan distance from the target, then keeps expanding the open cell with the smallest
 * accumulated cost until a neighbor is the target or no open cell remains. It then follows parent
 * links back from the target. The cost fields and the open and closed lists are scratch state,
 * rebuilt on each call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Navigation : MonoBehaviour {
	#region Structs
	struct navGrid {
		public int cost;
		public int accumulatedCost;
		public int parentIndex;
		public Transform node;
		public bool usable;
	}
	#endregion

    #region Enums

	enum eDir {
	    UP, DOWN, LEFT, RIGHT,
		NONE
	}
    #endregion

	#region Consts

	const int		WIDTH = 8;
	const int		HEIGHT = 6;

	#endregion

	#region Members

	List<navGrid>	m_grid;

	// Heuristics
	List<int>		m_openList;
	List<int>		m_closedList;

	#endregion

	#region Methods
	
	void Awake()
	{
		m_grid = new List<navGrid>();
		m_closedList = new List<int>();
		m_openList = new List<int>();

		for(int i=0; i<(WIDTH*HEIGHT); ++i ) {
			navGrid grid = new navGrid();
			// Child "1" is index 0, and child "9" is index 8 (row 1, column 0).
			grid.node = gameObject.transform.FindChild((i+1).ToString());
			grid.node.gameObject.GetComponent<MeshRenderer>().enabled = false;
			grid.node.gameObject.collider.enabled = false;

			grid.usable = true;

			NavGrid gridObj = grid.node.gameObject.GetComponent<NavGrid>();
			if( gridObj != null && gridObj.disable ) {
				grid.usable = false;
			}

			m_grid.Add( grid );

		}
	}

	public Vector2 GetDimensions()
	{
		return new Vector2( WIDTH, HEIGHT );
	}
	
	// Mutators

	public void SetUsable( Vector2 grid, bool usable ) {
		int index = GridToIndex( grid );

		navGrid node = m_grid[index];
		node.usable = usable;

		// navGrid is a struct, so the modified copy must be written back to the list for the
		// change to persist.
		m_grid[index] = node;
	}

	public void SetUsable( int index, bool usable ) {
		navGrid node = m_grid[index];
		node.usable = usable;

		m_grid[index] = node;
	}

	// Accessors

	public bool IsUsable( Vector2 grid ) {
		int index = GridToIndex( grid );
		return m_grid[index].usable;
	}

	public bool IsUsable( int index ) {
		return m_grid[index].usable;
	}

	///<summary>
	///Converts a worldspace to an index in the m_grid list
	///</summary>
	///<returns>The grid index that correspondes w orldPoint</returns>
	///<param name="worldPoint">World Point.</param>
	public int WorldToIndex( Vector3 worldPoint ) {
		float shortest = -1.0f;
		int index = 0;
		for( int i=0; i<WIDTH*HEIGHT; ++i ) {
			float sqrDistance = (m_grid[i].node.transform.position - worldPoint).sqrMagnitude;
			// The first cell seeds the search. A later cell replaces it only while the best
			// distance is above zero, so a point exactly on a marker keeps that marker.
			if( shortest < 0.0f || (shortest > 0.0f && sqrDistance < shortest)) {
				shortest = sqrDistance;
				index = i;
			}
		}
		
		return index;
	}

	public Vector3 IndexToWorld( int index ) {
		return m_grid[index].node.transform.position;
	}

	public Vector2 WorldToGrid( Vector3 worldPos ) {
		int index = WorldToIndex( worldPos );
		// Example: index 13 gives grid (5, 1), and GridToIndex turns (5, 1) back into 1*8+5 = 13.
		// No bounds are checked here.
		return new Vector2( index%WIDTH, index/WIDTH );
	}

	public Vector3 GridToWorld( Vector2 grid ) {
		int index = (int)(grid.y*WIDTH+grid.x);
		return IndexToWorld( index );
	}
	
	public int GridToIndex( Vector2 grid ) {
		return (int)(grid.y*WIDTH+grid.x);
	}
	
	public Vector2 IndexToGrid( int index ) {
		return new Vector2( index%WIDTH, index/WIDTH );
	}


	#region Heuristics

	void CalculateCostsForIndex( int index ) {
		int row = index/WIDTH;
		int column = index%WIDTH;

		int nodeRow = 0;
		int nodeColumn = 0;

		for( int i=0; i<WIDTH*HEIGHT; ++i ) {
			nodeRow = i/WIDTH;
			nodeColumn = i%WIDTH;

			navGrid node = m_grid[i];
			// Example: with target 13 (row 1, column 5), cell 0 gets cost 5+1 = 6. Parent and
			// accumulated cost start at -1, and the start cell keeps -1 as its accumulated cost.
			node.cost = Mathf.Abs(column-nodeColumn) + Mathf.Abs(row-nodeRow);
			node.parentIndex = -1;
			node.accumulatedCost = -1;

			m_grid[i] = node;
		}
	}

	/// <summary>
	/// Each direction returns -1 past the grid edge.
	/// </summary>
	int GetAdjacent( int index, eDir dir ) {
		int row = index/WIDTH;
		int col = index%WIDTH;

		switch( dir ) {
		// UP lowers the row: from index 8 (row 1, column 0), UP gives 0 and LEFT gives -1.
		case eDir.UP:
			if( row > 0 )
				return (row-1)*WIDTH+col;
			return -1;
		case eDir.DOWN:
			if( row < (HEIGHT-1) )
				return (row+1)*WIDTH+col;
			return -1;
		case eDir.LEFT:
			if( col > 0 )
				return index-1;
			return -1;
		case eDir.RIGHT:
			if( col < (WIDTH-1) )
				return index+1;
			return -1;
		default:
			return -1;
		}
	}

	void Reset() {
		m_closedList.Clear();
		m_openList.Clear();
	}

	public List<int> CalculatePath( int from, int to ) {
		CalculateCostsForIndex( to );
		Reset();
	
		// The loop ends when a step reaches the target, or when GetSmallestCostIndex finds the
		// open list empty and returns -1.
		for( int current = from; current >= 0 && CalculateStepCostFrom( current, to ); current = GetSmallestCostIndex() );
				
		// If the target was never given a parent, as when it is unreachable, blocked or equal to
		// from, the result is just [to].
		return GetShortestPath( to );
	}

	List<int> GetShortestPath( int to ) {
		List<int> path = new List<int>();
		int index = to;
		while( index >= 0 ) {
			path.Add(index);
			index = m_grid[index].parentIndex;
		}
		
		path.Reverse();
		
		return path;
	}

	bool CalculateStepCostFrom( int current, int to ) {
		int adjacent = -1;
		int openIndex = m_openList.FindIndex( delegate(int x) { return x == current; } );
		if( openIndex >= 0 ) // Remove the current node from the open list
			m_openList.RemoveAt(openIndex);

		// Add the current index to the close list
		m_closedList.Add(current);

		// Calculate the Up node
		adjacent = GetAdjacent(current, eDir.UP );
		SetParentAndCost( current, adjacent);
		// Stopping at the first neighbor that is the target skips the remaining directions for
		// this step.
		if( adjacent == to ) // We have our goal
			return false;

		// Calclate the Down node
		adjacent = GetAdjacent(current, eDir.DOWN );
		SetParentAndCost( current, adjacent);
		if( adjacent == to )
			return false;

		// Calclate the Left node
		adjacent = GetAdjacent(current, eDir.LEFT );
		SetParentAndCost( current, adjacent);
		if( adjacent == to )
			return false;

		// Calclate the Right node
		adjacent = GetAdjacent(current, eDir.RIGHT );
		SetParentAndCost( current, adjacent);
		if( adjacent == to )
			return false;
		
		return true;
	}

	void SetParentAndCost( int current, int adjacent ) {
		if( adjacent >= 0 && 
				current >= 0 && 
				!m_closedList.Exists(delegate(int x) { return x == adjacent; }) ) {
			// Blocked cells get no parent and never enter the open list.
			if( !m_grid[adjacent].usable ) return;

			if( m_openList.Exists(delegate(int x) { return x == adjacent; }) ) { // Check if we need to update the parent
				// Example: current accumulated 3 and adjacent cost 2 give 5. An open cell keeps
				// its parent unless its stored total is larger than that.
				if( m_grid[adjacent].accumulatedCost > m_grid[current].accumulatedCost + m_grid[adjacent].cost ) {

					navGrid node = m_grid[adjacent];
					node.parentIndex = current;
					node.accumulatedCost = m_grid[current].accumulatedCost + m_grid[adjacent].cost;
					m_grid[adjacent] = node;

				}
			} else { // Otherwise, set the parent and nsert it into the open list
				navGrid node = m_grid[adjacent];
				node.parentIndex = current;
				node.accumulatedCost = m_grid[current].accumulatedCost + m_grid[adjacent].cost;
				m_grid[adjacent] = node;
				m_openList.Add( adjacent );
			}
		}
	}

	int GetSmallestCostIndex() {
		int smallest = -1;
		int smallestCost = -1;
		foreach( int node in m_openList ) {
			// On ties, the cell added to the open list first is kept.
			if( smallest == -1 || m_grid[node].accumulatedCost < smallestCost ) {
				smallest = node;
				smallestCost = m_grid[node].accumulatedCost;
			}
		}

		return smallest;
	}

	#endregion

	#endregion
}
