/*
 * Generates a random room layout and hands it to a new Map. CalculatePaths fills a scratch grid in
 * three steps. RecurseValidPath carves a main route from column 0, middle row, to an end room.
 * GrowDeadEnds hangs short side branches off that route. AddLockAndKey puts a key before the
 * route's midpoint and a locked exit after it. CreateMap then turns each connected cell into a
 * roomStruct with exit flags and queues it through SetRoom. It clears the scratch grid and starts
 * loading. Only UnityEngine.Random drives these steps, so the same size and seed repeat the
 * layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapCreator : NUSingletonMonoBehaviour<MapCreator> {
  /// <summary>
  /// Scratch grid indexed [x][y]; it is emptied at the end of CreateMap.
  /// </summary>
  List<List<pathDataStruct>> m_rooms;
  Vector2 m_size;
  Vector2 m_start;
  /// <summary>
  /// Depth of the end room, set when RecurseValidPath reaches the required length.
  /// </summary>
  int m_maxDepth;

  private enum eBuild
  { 
    PATH_ADDED,
    PATH_FAILED,
    PATH_COMPLETE
  }

  /// <summary>
  /// bValid marks main-route cells and bConnected marks every cell in the layout. iDepth counts
  /// steps from the start, and branch cells take the depth of the route cell they grow from. The
  /// struct holds a reference to its exits list, so copies share it.
  /// </summary>
  private struct pathDataStruct
  {
    public List<Globals.eDirection> exits;
    public bool bValid;
    public bool bEnd;
    public bool bConnected;
    public bool bDeadEnd;
    public int iDepth;
    public Globals.eDirection lockedExit;
    public bool bKey;
  }

  /// <summary>
  /// Useful for repeatable tests
  /// </summary>
  public Map CreateMap(Vector2 size, int seed)
  {
    m_size = size;
    // Convert.ToInt16 rounds half to even: a height of 5 gives row 2 (2.5), and a height of 7
    // gives row 4 (3.5). CalculatePaths uses the same conversion, so the start cell matches.
    m_start = new Vector2(0, Convert.ToInt16(m_size.y / 2));
    UnityEngine.Random.seed = seed;

    // Create Map Data
    GameObject mapObject = new GameObject();
    mapObject.name = "Map";
    Map map = mapObject.AddComponent<Map>();
    map.Create(size);

    // Create Path
    CalculatePaths();
    

    // Rows are the outer loop, so rooms are queued row by row from y = 0.
    for (int j = 0; j < size.y; j++)
    {
      for (int i = 0; i < size.x; i++)
      {
        // Cells that are not connected produce no room at all.
        if (m_rooms[i][j].bConnected)
        {
          roomStruct newRoom = new roomStruct();
          newRoom.x = i;
          newRoom.y = j;
          newRoom.bValid = m_rooms[i][j].bValid;
          newRoom.bEnd = m_rooms[i][j].bEnd;
          newRoom.lockedExit = m_rooms[i][j].lockedExit;
          newRoom.bKey = m_rooms[i][j].bKey;
          newRoom.depth = m_rooms[i][j].iDepth;
          newRoom.bDeadEnd = m_rooms[i][j].bDeadEnd;
          if (i == Convert.ToInt16(m_start.x) && j == Convert.ToInt16(m_start.y))
          {
            newRoom.bStart = true;
          }
          foreach (Globals.eDirection direction in m_rooms[i][j].exits)
          {
            if (direction == Globals.eDirection.NORTH)
            {
              newRoom.bNorthExit = true;
            }
            else if (direction == Globals.eDirection.SOUTH)
            {
              newRoom.bSouthExit = true;
            }
            else if (direction == Globals.eDirection.EAST)
            {
              newRoom.bEastExit = true;
            }
            else if (direction == Globals.eDirection.WEST)
            {
              newRoom.bWestExit = true;
            }
          }
          map.SetRoom(newRoom);
        }
      }
    }

    // Clearing drops the scratch rows; the next CreateMap rebuilds them in CalculatePaths.
    m_rooms.Clear();

    // Load up the rooms
    map.LoadRooms();

    return map;
  }

  void CalculatePaths()
  {
    m_rooms = new List<List<pathDataStruct>>();
    for (int i = 0; i < m_size.x; i++)
    {
      m_rooms.Add(new List<pathDataStruct>());
      for (int j = 0; j < m_size.y; j++)
      {
        pathDataStruct p = new pathDataStruct();
        p.exits = new List<Globals.eDirection>();
        p.lockedExit = Globals.eDirection.NONE;
        m_rooms[i].Add(p);
      }
    }

    // The required length is the mean of the grid sides: a 10 by 6 grid gives 8, so the end room
    // sits eight steps from the start.
    RecurseValidPath(0, Convert.ToInt16(m_start.y), 0, (m_size.x + m_size.y) / 2);

    // Make dead ends
    GrowDeadEnds();

    // place the lock and key
    AddLockAndKey();
  }

  /// <summary>
  /// Create a valid path - first branch taken wins
  /// </summary>
  bool RecurseValidPath(int x, int y, int depth, float requiredLength)
  {
    // bValid marks cells on the route being built. Refusing them stops the route from crossing
    // itself, and failed cells are cleared later so other branches can use them.
    if (m_rooms[x][y].bValid)
      return false;

    if (depth >= requiredLength)
    {
      pathDataStruct endRoom = m_rooms[x][y];
      endRoom.bValid = true;
      endRoom.iDepth = depth;
      endRoom.bConnected = true;
      endRoom.bEnd = true;
      m_rooms[x][y] = endRoom;
      m_maxDepth = depth;
      return true;
    }

    bool bSuccess = false;
    int nextX = x;
    int nextY = y;

    List<Globals.eDirection> directionsAttempted = new List<Globals.eDirection>();
    if (x > 0)
      directionsAttempted.Add(Globals.eDirection.WEST);
    if (x < m_size.x - 1)
      directionsAttempted.Add(Globals.eDirection.EAST);
    if (y < m_size.y - 1)
      directionsAttempted.Add(Globals.eDirection.NORTH);
    if (y > 0)
      directionsAttempted.Add(Globals.eDirection.SOUTH);

    // The cell is marked before recursing, so descendants cannot step back into it.
    pathDataStruct r = m_rooms[x][y];
    r.bValid = true;
    r.iDepth = depth;
    m_rooms[x][y] = r;
    // At most three in-bounds directions are tried, each at most once, because failures are
    // removed from the list. A cell with four options can fail without trying one of them.
    for (int attempts = 0; attempts < 3; attempts++ )
    {
      if (directionsAttempted.Count == 0)
        break;
      nextX = x;
      nextY = y;
      int direction = UnityEngine.Random.Range(0, directionsAttempted.Count);
      if (directionsAttempted[direction] == Globals.eDirection.EAST)
      {
        nextX = x + 1;
      }
      else if (directionsAttempted[direction] == Globals.eDirection.WEST)
      {
        nextX = x - 1;
      }
      else if (directionsAttempted[direction] == Globals.eDirection.NORTH)
      {
        nextY = y + 1;
      }
      else
      {
        nextY = y - 1;
      }
      // Depth-first search: the first branch that reaches the required length is kept, and the
      // route's exits are written as the recursion unwinds.
      if (RecurseValidPath(nextX, nextY, depth + 1, requiredLength))
      {
        bSuccess = true;
        break;
      }
      else
      {
        directionsAttempted.RemoveAt(direction);
      }
    }

    if (bSuccess)
    {
      // Mark up the exit for this grid square on the way in.
      pathDataStruct currentGrid = m_rooms[x][y];
      // With nextX = x + 1, this passes (-1, 0) and records EAST, the direction toward the next
      // cell.
      currentGrid.exits.Add(Globals.VectorToDirection(x - nextX, y - nextY));
      currentGrid.bConnected = true;
      currentGrid.bDeadEnd = false;
      m_rooms[x][y] = currentGrid;

      // Mark exit for the grid we just came from
      pathDataStruct nextGrid = m_rooms[nextX][nextY];
      nextGrid.exits.Add(Globals.VectorToDirection(nextX - x, nextY - y));
      nextGrid.bConnected = true;
      nextGrid.bDeadEnd = false;
      m_rooms[nextX][nextY] = nextGrid;
      return true;
    }
    else
    {
      Debug.Log("Failed to find valid path");
      // Frees the cell so a sibling branch can route through it.
      r = m_rooms[x][y];
      r.bValid = false;
      m_rooms[x][y] = r;
      return false;
    }

  }

  /// <summary>
  /// Every main-route cell except the end gets one attempt at a side branch of up to two cells.
  /// Branch cells are not bValid, so this loop never starts a branch from them.
  /// </summary>
  void GrowDeadEnds()
  {
    for (int x = 0; x < m_size.x; x++)
    {
      for (int y = 0; y < m_size.y; y++)
      {        
        if (!m_rooms[x][y].bValid)
          continue;        
        if (m_rooms[x][y].bEnd)
          continue;
        RecurseDeadBranch(x, y, 2, m_rooms[x][y].iDepth);
      }
    }
  }

  void RecurseDeadBranch(int x, int y, int depth, int validPathDepth)
  {
    int nextX = x;
    int nextY = y;

    // Only in-bounds directions without an existing exit from this cell are candidates.
    List<Globals.eDirection> directionsAttempted = new List<Globals.eDirection>();
    if (x > 0)
      if(!m_rooms[x][y].exits.Contains(Globals.eDirection.WEST))
        directionsAttempted.Add(Globals.eDirection.WEST);
    if (x < m_size.x - 1)
      if (!m_rooms[x][y].exits.Contains(Globals.eDirection.EAST))
        directionsAttempted.Add(Globals.eDirection.EAST);
    if (y < m_size.y - 1)
      if (!m_rooms[x][y].exits.Contains(Globals.eDirection.NORTH))
        directionsAttempted.Add(Globals.eDirection.NORTH);
    if (y > 0)
      if (!m_rooms[x][y].exits.Contains(Globals.eDirection.SOUTH))
        directionsAttempted.Add(Globals.eDirection.SOUTH);


    // The integer Range excludes its maximum, so numBranches is always 1.
    int numBranches = UnityEngine.Random.Range(1, 2);
    for(int k = 0; k<numBranches; k++)
    {
      if (directionsAttempted.Count == 0)
        return;

      int nextDirection = UnityEngine.Random.Range(0, directionsAttempted.Count);
      
      if (directionsAttempted[nextDirection] == Globals.eDirection.EAST)
      {
        nextX = x + 1;
      }
      else if (directionsAttempted[nextDirection] == Globals.eDirection.WEST)
      {
        nextX = x - 1;
      }
      else if (directionsAttempted[nextDirection] == Globals.eDirection.NORTH)
      {
        nextY = y + 1;
      }
      else
      {
        nextY = y - 1;
      }

      // A branch only grows into an unconnected cell. If the chosen neighbour is connected, this
      // call adds nothing.
      if (!m_rooms[nextX][nextY].bConnected)
      {
        // Mark up the exit for this grid square on the way in.
        pathDataStruct currentGrid = m_rooms[x][y];
        currentGrid.exits.Add(Globals.VectorToDirection(x - nextX, y - nextY));
        currentGrid.bConnected = true;
        // Branch cells take the depth of the route cell they hang from, so AddLockAndKey treats
        // them as being at that point of the route.
        currentGrid.iDepth = validPathDepth;
        currentGrid.bDeadEnd = false;
        m_rooms[x][y] = currentGrid;

        // Mark exit for the grid we just came from
        pathDataStruct nextGrid = m_rooms[nextX][nextY];
        nextGrid.exits.Add(Globals.VectorToDirection(nextX - x, nextY - y));
        nextGrid.bConnected = true;
        nextGrid.iDepth = validPathDepth;
        // The new tip is marked as a dead end and the cell it grew from is cleared. In a chain A
        // to B to C, only C stays a dead end.
        nextGrid.bDeadEnd = true;
        m_rooms[nextX][nextY] = nextGrid;

        // Starting from 2, a branch grows one cell, then at most one more.
        depth--;
        if (depth > 0)
          RecurseDeadBranch(nextX, nextY, depth, validPathDepth);
      }

      directionsAttempted.RemoveAt(nextDirection);
    }
  }

  public void AddLockAndKey()
  {
    // With the end fewer than three steps from the start, no lock or key is placed.
    if (m_maxDepth < 3)
      return;

    // For maxDepth 8, the offsets tried are 4 and then 5.
    int depthStep = (m_maxDepth / 2);
    List<Globals.IntVector2> postDepthRooms = new List<Globals.IntVector2>();
    List<Globals.IntVector2> predepthRooms = new List<Globals.IntVector2>();
    List<Globals.IntVector2> predepthDeadEnds = new List<Globals.IntVector2>();

    // lets pick a number witch is valid for a lock
    for (int depthOffset = depthStep; depthOffset <= (depthStep + 1); depthOffset++)
    {
      // Each offset collects its own candidates; the first offset that finds both kinds is kept.
      postDepthRooms.Clear();
      predepthRooms.Clear();
      for (int j = 0; j < m_size.y; j++)
      {
        for (int i = 0; i < m_size.x; i++)
        {
          // Excludes the valid start cell at depth 0, but includes any branch cell. For example, a
          // dead end beside the start has depth 0 and is not valid, so it counts. Those shallower
          // than the offset become key candidates.
          if ((m_rooms[i][j].bValid && m_rooms[i][j].iDepth > 0) || (!m_rooms[i][j].bValid && m_rooms[i][j].iDepth >= 0))
          {
            if (m_rooms[i][j].iDepth < depthOffset)
            {
              if (m_rooms[i][j].bConnected)
              {
                predepthRooms.Add(new Globals.IntVector2(i, j));
              }
            }
          }

          // Lock candidates are route cells from the offset up to, but not including, the end
          // room.
          if (m_rooms[i][j].bValid)
          {
            if (m_rooms[i][j].iDepth < m_maxDepth)
            {
              if (m_rooms[i][j].iDepth >= depthOffset)
              {
                postDepthRooms.Add(new Globals.IntVector2(i, j));
              }
            }
          }
        }
      }
      if (postDepthRooms.Count <=0)
        continue;

      if(predepthRooms.Count <=0)
        continue;
      // The first offset that yields both candidate kinds is kept. If neither offset does, the
      // checks below return without placing anything.
      break;
    }

    if (postDepthRooms.Count <= 0)
      return;

    if (predepthRooms.Count <= 0)
     return;

    // find the dead ends we can use up to a point for quick testing of the system
    foreach (Globals.IntVector2 roomPosition in predepthRooms)
    {
      pathDataStruct room = m_rooms[roomPosition.x][roomPosition.y];
      if (room.bDeadEnd)
      {
        predepthDeadEnds.Add(roomPosition);
      }
    }

    Globals.IntVector2 keyRoom;
    if (predepthDeadEnds.Count > 0)
      keyRoom = predepthDeadEnds[UnityEngine.Random.Range(0, predepthDeadEnds.Count)];
    else
      keyRoom = predepthRooms[UnityEngine.Random.Range(0, predepthRooms.Count)];

    Globals.IntVector2 lockRoom = postDepthRooms[UnityEngine.Random.Range(0, postDepthRooms.Count)];

    // mark the key room
    pathDataStruct key = m_rooms[keyRoom.x][keyRoom.y];
    key.bKey = true;
    m_rooms[keyRoom.x][keyRoom.y] = key;

    // find the door for this lock
    pathDataStruct postValidRoom = m_rooms[lockRoom.x][lockRoom.y];
    // The locked exit is the one leading to a deeper route cell, that is, forward along the route.
    // Branch cells are not bValid, so their exits are skipped.
    foreach (Globals.eDirection direction in postValidRoom.exits)
    {
      Globals.IntVector2 v = lockRoom + Globals.DirectionToVector(direction);
      if (m_rooms[v.x][v.y].bValid)
      {
        if (m_rooms[v.x][v.y].iDepth > postValidRoom.iDepth)
        {
          postValidRoom.lockedExit = direction;
          break;
        }
      }
    }
    // If no deeper route neighbour is found, NORTH is used.
    if (postValidRoom.lockedExit == Globals.eDirection.NONE)
      postValidRoom.lockedExit = Globals.eDirection.NORTH;
    m_rooms[lockRoom.x][lockRoom.y] = postValidRoom;
  }
  
}
