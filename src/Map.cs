/*
 * Holds the grid of room records and streams each room's scene in. Create sizes the grid, and
 * SetRoom fills entries and queues every room with an exit. LoadRooms then starts RoomLoader,
 * which loads queued scenes additively one at a time and waits for RegisterRoom to place and
 * configure each root before loading the next. After loading, ActivateRoom moves the current room
 * by a direction and keeps only it and its four neighbours active. Because roomStruct is a value
 * type, each change is made on a copy and written back into the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour {
  /// <summary>
  /// Rooms are laid out ROOM_LENGTH apart along world x and ROOM_WIDTH apart along world z. With
  /// the defaults, cell (2, 1) is placed at (80, 0, 30).
  /// </summary>
  public int ROOM_LENGTH = 40;
  public int ROOM_WIDTH = 30;

  public Navigation navigation;
  List<List<roomStruct>> m_rooms;
  /// <summary>
  /// Grid cell of the scene now loading; RoomLoader sets it and RegisterRoom reads it.
  /// </summary>
  int m_curX;
  int m_curY;
  
  List<roomStruct> m_loadList;
  /// <summary>
  /// Stays true from a scene load until RegisterRoom runs, so m_curX and m_curY are not overwritten
  /// mid-load.
  /// </summary>
  bool m_bRegisterPending;
  bool m_bIsLoaded;
  Globals.IntVector2 m_currentRoom;
  Transform m_playerStart;
  int m_iCompletedCount;
  /// <summary>
  /// One map-wide flag: it is set when any registered room has a locked exit, and cleared by
  /// DoorUnlocked.
  /// </summary>
  bool m_bLocked;

  void Awake()
  {
    m_loadList = new List<roomStruct>();
    m_bRegisterPending = false;
  }

  public void ActivateRoom(Globals.eDirection direction, int level)
  {
    m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.GetComponent<Room>().DeactivateRoom(false);
    roomStruct r = m_rooms[m_currentRoom.x][m_currentRoom.y];
    r.bCurrent = false;
    m_rooms[m_currentRoom.x][m_currentRoom.y] = r;

    // The neighbour in this direction must exist in the grid and be loaded. For example, from (1,
    // 3), NORTH moves to (1, 4).
    m_currentRoom += Globals.DirectionToVector(direction);
    m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.GetComponent<Room>().ActivateRoom(level, m_iCompletedCount);    
    r = m_rooms[m_currentRoom.x][m_currentRoom.y];
    r.bDiscovered = true;
    r.bCurrent = true;
    m_rooms[m_currentRoom.x][m_currentRoom.y] = r;


    navigation = m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.GetComponent<Room>().GetNavigation();

    // Cleanup all the rooms that are really far away to help drops
    foreach (List<roomStruct> column in m_rooms)
    {
      foreach (roomStruct room in column)
      {
        // Keeps the current cell and its four orthogonal neighbours active and deactivates all
        // others, including diagonals. Unfilled grid entries have no sceneRoot and are skipped.
        if (new Vector2(room.x, room.y) == new Vector2(m_currentRoom.x, m_currentRoom.y) || new Vector2(room.x, room.y) == new Vector2(m_currentRoom.x, m_currentRoom.y + 1) || new Vector2(room.x, room.y) == new Vector2(m_currentRoom.x, m_currentRoom.y - 1) || new Vector2(room.x, room.y) == new Vector2(m_currentRoom.x + 1, m_currentRoom.y) || new Vector2(room.x, room.y) == new Vector2(m_currentRoom.x - 1, m_currentRoom.y))
        {
          if(room.sceneRoot)
            room.sceneRoot.SetActive(true);
        }
        else
        {
          if (room.sceneRoot)
            room.sceneRoot.SetActive(false);
        }
      }
    }
  }

  public void DeactivateRoom(bool finalRoom)
  {
    m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.GetComponent<Room>().DeactivateRoom(finalRoom);
  }

  public List<List<roomStruct>> GetRoomList()
  {
    return m_rooms;
  }

  public void RoomComplete()
  {
    // Only the first completion of a room raises m_iCompletedCount; repeated calls are ignored.
    if (!m_rooms[m_currentRoom.x][m_currentRoom.y].bCompleted)
    {
      m_iCompletedCount++;
      roomStruct r = m_rooms[m_currentRoom.x][m_currentRoom.y];
      r.bCompleted = true;
      m_rooms[m_currentRoom.x][m_currentRoom.y] = r;
    }
  }

  /// <summary>
  /// Create will initialize an empty grid of rooms of the given size.
  /// </summary>
  public void Create(Vector2 size)
  {
    m_rooms = new List<List<roomStruct>>();
    // The bounds are floats, so fractional sizes round up: size.x of 2.5 gives three columns.
    for (int i = 0; i < size.x; i++)
    {
      m_rooms.Add(new List<roomStruct>());
      for (int j = 0; j < size.y; j++)
      {
        m_rooms[i].Add(new roomStruct());
      }
    }    
  }

  public void SetRoom(roomStruct roomData)
  {
    m_rooms[roomData.x][roomData.y] = roomData;
    // Rooms with no exit are stored but never queued, so they never get a scene root.
    if(m_rooms[roomData.x][roomData.y].bEastExit || m_rooms[roomData.x][roomData.y].bWestExit || m_rooms[roomData.x][roomData.y].bNorthExit || m_rooms[roomData.x][roomData.y].bSouthExit)
      m_loadList.Add(roomData);
  }
  
  public Vector2 GetPositionInRoom(Vector3 worldPos)
  {
    if (!IsLoaded())
      return Vector2.zero;
    Vector3 localPos = worldPos - m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.transform.position;
    // Divides the offset from the room root by half the room size. With ROOM_LENGTH 40, a point 10
    // units along x gives 0.5.
    return new Vector2(localPos.x / (ROOM_LENGTH * 0.5f), localPos.z / (ROOM_WIDTH * 0.5f));
  }

  public Vector3 GetRoomPosition()
  {
    if (!IsLoaded())
      return Vector3.zero;
    return m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.transform.position;
  }

  public Room GetCurrentRoom()
  {
    if (!IsLoaded())
      return null;
    return m_rooms[m_currentRoom.x][m_currentRoom.y].sceneRoot.GetComponent<Room>();

  }

  public bool IsFinalRoom()
  {
    if (!IsLoaded())
      return false;
    return m_rooms[m_currentRoom.x][m_currentRoom.y].bEnd;
  }


  public void LoadRooms()
  {
      StartCoroutine("RoomLoader");
  }

  IEnumerator RoomLoader()
  {
    // While a registration is pending, the loop only waits frames. If RegisterRoom never runs for
    // a loaded scene, the loop never ends and IsLoaded stays false.
    while (m_loadList.Count > 0 || m_bRegisterPending)
    {
      if (m_bRegisterPending)
        yield return new WaitForEndOfFrame();
      else
      {
        // Queue order is first in, first out, so the start room need not load first.
        roomStruct room = m_loadList[0];
        m_curX = room.x;
        m_curY = room.y;
        m_loadList.RemoveAt(0);

        m_bRegisterPending = true;
        string roomName = NUSingletonMonoBehaviour<Theme>.Instance.GetRoom();
        if(room.bEnd)
          roomName = NUSingletonMonoBehaviour<Theme>.Instance.GetBossRoom();

        Application.LoadLevelAdditive(roomName);
        yield return new WaitForEndOfFrame();
      }
    }
    // Set only after the queue is empty and the last room has registered; getters that check
    // IsLoaded return defaults until then.
    m_bIsLoaded = true;
  }

  public void RegisterRoom(GameObject roomRoot)
  {
    // Uses the cell recorded by RoomLoader, which holds only because one scene loads at a time.
    roomRoot.transform.position = new Vector3(m_curX * ROOM_LENGTH, 0.0f, m_curY * ROOM_WIDTH);
    roomStruct r = m_rooms[m_curX][m_curY];
    r.sceneRoot = roomRoot;
    m_rooms[m_curX][m_curY] = r;
    if (r.lockedExit != Globals.eDirection.NONE)
      m_bLocked = true;
    roomRoot.GetComponent<Room>().Configure(r.bStart, r.bEnd, r.bNorthExit, r.bSouthExit, r.bEastExit, r.bWestExit, r.lockedExit, r.bKey, r.depth, r.bDeadEnd);
    if (r.bStart)
    {
      m_currentRoom = new Globals.IntVector2(m_curX, m_curY);
      // The start room must contain geo/playerstart; GetStart reads this transform, so it needs
      // the start room registered first.
      Transform playerStart = roomRoot.transform.FindChild("geo/playerstart");
      m_playerStart = playerStart.gameObject.transform;
    }
    m_bRegisterPending = false;
  }

  public void DoorUnlocked()
  {
    m_bLocked = false;
  }

  public bool IsDoorLocked()
  {
    return m_bLocked;
  }

  public Vector3 GetStart()
  {
    return m_playerStart.position;
  }

  public bool IsLoaded()
  {
    return m_bIsLoaded;
  }
}
