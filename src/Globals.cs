/*
 * Shared static state and helpers: Unity layer indices, a pause flag, a cached player lookup,
 * camera audio muting, and a four-way grid direction type with conversions to and from integer
 * offsets that the map code uses to link neighbouring rooms.
 */
using UnityEngine;


public class Globals : MonoBehaviour
{
  public static bool bLevelOver =  false;


  public const int LAYER_PLAYER = 8;
  public const int LAYER_FLOOR = 9;
  public const int LAYER_UI = 10;
  public const int LAYER_HUD = 11;
  public const int LAYER_GLOBALUI = 12;
  public const int LAYER_ENEMY = 13;
  public const int LAYER_CHEST = 14;
  public const int LAYER_OBSTACLE = 15;
  public const int LAYER_PICKUP = 18;

  /// <summary>
  /// Only SetPaused writes this, so it holds 0 or 1, and IsPaused is true exactly after
  /// SetPaused(true).
  /// </summary>
  private static float m_pauseTimeScale = 1;
  public static bool IsPaused()
  {
    return m_pauseTimeScale <= 0;
  }

  public static void SetPaused(bool bPause)
  {
    m_pauseTimeScale = bPause ? 0 : 1;
  }

  public enum eDirection
  {
    NORTH,
    SOUTH,
    EAST,
    WEST,
    NONE
  };

  public struct IntVector2
  {
    public int x;
    public int y;

    public IntVector2(int x1, int y1)
    {
      x = x1;
      y = y1;
    }
    public static Globals.IntVector2 operator +(Globals.IntVector2 a, Globals.IntVector2 b)
    {
      return new Globals.IntVector2(b.x + a.x, b.y + a.y);
    }
  }

  public static PlayerPawn g_player;
  /// <summary>
  /// Caches the first PlayerPawn found. A destroyed Unity object compares equal to null, so the
  /// search runs again once the cached player is destroyed, and on every call while none exists.
  /// </summary>
  public static PlayerPawn GetPlayer()
  {
    if (g_player == null)
    {
      g_player = GameObject.FindObjectOfType<PlayerPawn>();
    }
    return g_player;
  }

  public static bool g_mute = false;
  public static bool g_muteMusic = false;
  public static void MuteMusic(bool mute)
  {
    // Sets volume to 0 or 1 on every AudioSource attached to any camera's GameObject; sources on
    // other objects are left as they are.
    Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
    foreach (Camera cam in cameras)
    {
      AudioSource[] sources = cam.gameObject.GetComponents<AudioSource>();
      foreach (AudioSource source in sources)
      {
        if (mute)
          source.volume = 0.0f;
        else
          source.volume = 1.0f;
      }

    }
  }


  public const int LOW_PRIORITY = 100;
  public const int DEFAULT_PRIORITY = 50;
  public const int HIGH_PRIORITY = 10;


  public static Globals.eDirection VectorToDirection(Globals.IntVector2 v)
  {
    return VectorToDirection(v.x, v.y);
  }

  /// <summary>
  /// Returns the direction whose DirectionToVector offset is the negation of (x, y): (-1, 0) gives
  /// EAST, whose offset is (1, 0). MapCreator passes "here minus neighbour", so the result points
  /// from here toward the neighbour. X is tested first, so (-1, -1) gives EAST.
  /// </summary>
  public static Globals.eDirection VectorToDirection(int x, int y)
  {
    if (x < 0)
      return Globals.eDirection.EAST;
    if (x > 0)
      return Globals.eDirection.WEST;

    if (y < 0)
      return Globals.eDirection.NORTH;
    if (y > 0)
      return Globals.eDirection.SOUTH;

    return Globals.eDirection.NONE;
  }

  /// <summary>
  /// EAST and WEST change x, and NORTH and SOUTH change y, by one; NONE gives (0, 0).
  /// </summary>
  public static Globals.IntVector2 DirectionToVector(Globals.eDirection direction)
  {
    if (direction == Globals.eDirection.EAST)
      return new Globals.IntVector2(1, 0);
    else if (direction == Globals.eDirection.WEST)
        return new Globals.IntVector2(-1, 0);
    else if (direction == Globals.eDirection.NORTH)
      return new Globals.IntVector2(0, 1);
    else if (direction == Globals.eDirection.SOUTH)
        return new Globals.IntVector2(0, -1);
    else return new Globals.IntVector2(0, 0); 
  }
}
