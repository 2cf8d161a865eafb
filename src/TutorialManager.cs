/*
 * Shows one on-screen tutorial hint at a time from a queue and clears each hint once its goal is
 * met. Tutorials are queued with AddTutorial. Update runs only after GameStarted and triggers the
 * oldest pending entry when no hint is current and the gap timer has run out. TriggerTutorial
 * either drops the entry or makes it current and schedules ShowCurrentMessage. Update then polls
 * the current entry's completion callback each frame, and a true result clears the HUD box and
 * starts a 2 s gap. Other code reports player actions through the static MoveOccurred,
 * ShootOccurred, BombUsed, BookUsed and WeaponButtonPressed methods, whose flags and timers the
 * callbacks read.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : NUSingletonMonoBehaviour<TutorialManager>
{

  /// <summary>
  /// NONE has no entry in the tutorials table and serves as the "nothing current" value of
  /// m_current.
  /// </summary>
  public enum eTut
  {
    MOVE = 0,
    SHOOT,
    DOORLOCK,
    BOMB,
    SWITCHWEAPONS,
    UPGRADE,
    BOOK,
    MAXWEAPONS,
    MAXBOOKS,
    TREASURE,
    NONE
  }

  /// <summary>
  /// Returns true once a tutorial's goal is met. It is called once when the tutorial is triggered
  /// and then every frame while that tutorial is current.
  /// </summary>
  public delegate bool IsComplete();

  private struct TutorialData
  {
    public string message;
    public IsComplete IsCompleteCallback;
    public TutorialData(string m, IsComplete del)
    {
      message = m;
      IsCompleteCallback = del;
    }
  }

  /// <summary>
  /// stamp is the Time.time at queueing, delay is the number of seconds between triggering and
  /// showing the message, and expires is the window in seconds before an untriggered entry is
  /// dropped, where -1 means it never expires.
  /// </summary>
  public struct Tut
  {
    public eTut type;
    public float delay;
    public float stamp;
    public float expires;
  }

  List<Tut> m_pending;
  eTut m_current;
  /// <summary>
  /// Minimum wait before the next pending tutorial may trigger. It starts at 5 s after the game
  /// starts, is reset to 2 s after each completion, and only counts down while the game has
  /// started.
  /// </summary>
  float m_delay = 5f;
  bool m_bGameStarted = false;

  /// <summary>
  /// These flags are static and Awake does not reset them, so a reported action keeps counting from
  /// then on.
  /// </summary>
  static bool m_bMoveOccurred = false;
  static bool m_bShootOccurred = false;
  static bool m_bUsedBomb = false;
  /// <summary>
  /// The timer-based callbacks subtract Time.deltaTime on each call, so a timer runs down only
  /// while its tutorial is being triggered or is current. Once a timer reaches zero, Awake does not
  /// reset it, so that tutorial reads as complete on any later trigger.
  /// </summary>
  static float m_BombTimer = 3f;
  static float m_DoorLockTimer = 3f;

  static float m_WeaponSwitchTimer = 8f;
  static float m_WeaponPressedTimer = 1f;

  static float m_WeaponUpgradeTimer = 3f;

  static float m_BookTimer = 3f;
  static bool m_BookUsed = false;

  static float m_MaxWeaponTimer = 3f;

  static float m_MaxBookTimer = 3f;

  static float m_TreasureTimer = 3f;

  /// <summary>
  /// Every eTut except NONE has an entry. Looking up NONE would throw KeyNotFoundException, so
  /// ShowCurrentMessage depends on ClearTutorial cancelling the scheduled call before m_current
  /// becomes NONE.
  /// </summary>
  static Dictionary<eTut, TutorialData> tutorials = new Dictionary<eTut, TutorialData>()
    {
      {
        eTut.MOVE, new TutorialData("Drag anywhere to move!", new IsComplete(MoveTutorialComplete))
      },
      {
        eTut.SHOOT, new TutorialData("Tap on enemies to shoot!", new IsComplete(ShootTutorialComplete))
      },
      {
        eTut.DOORLOCK, new TutorialData("You need a key to open this door", new IsComplete(DoorLockTutorialComplete))
      },
      {
        eTut.BOMB, new TutorialData("Bombs wipe out lots of enemies", new IsComplete(BombTutorialComplete))
      },
      {
        eTut.SWITCHWEAPONS, new TutorialData("Hold the right button to select a weapon", new IsComplete(WeaponSwitchTutorialComplete))
      },
      {
        eTut.UPGRADE, new TutorialData("Your weapon is more powerful.", new IsComplete(UpgradeTutorialComplete))
      },
      {
        eTut.BOOK, new TutorialData("Books give you temporary powers.", new IsComplete(BookTutorialComplete))
      },
      {
        eTut.MAXWEAPONS, new TutorialData("You can only hold 3 weapons.", new IsComplete(MaxWeaponsTutorialComplete))
      },
      {
        eTut.MAXBOOKS, new TutorialData("You can only hold 1 book.", new IsComplete(MaxBooksTutorialComplete))
      },
      {
        eTut.TREASURE, new TutorialData("You've found buried treasure!", new IsComplete(TreasureTutorialComplete))
      }
    };

  public override void Awake()
  {
    base.Awake();
    m_pending = new List<Tut>();
    // MOVE and SHOOT are queued with expires -1, so they survive any wait before the game starts,
    // and MOVE is shown first because the queue is read from index 0.
    AddTutorial(eTut.MOVE, 0, -1);
    AddTutorial(eTut.SHOOT, 0, -1);
    m_current = eTut.NONE;
  }

  void TriggerTutorial(Tut tutorial)
  {

    // A tutorial whose goal is already met is dropped without being shown. This call also ticks a
    // timer-based callback once.
    if (tutorials[tutorial.type].IsCompleteCallback())
    {
      //do nothing
    }
    else if (Time.time - tutorial.stamp + tutorial.delay < tutorial.expires || tutorial.expires == -1f)
    {
      // This branch runs only while the entry is within its window. For example, an entry queued
      // at t=10 with delay 0 and expires 5 gives 3 + 0 < 5 and is shown when triggered at t=13,
      // but gives 6 < 5 and is dropped when triggered at t=16.
      m_current = tutorial.type;
      // m_current is set now but the message appears after the delay, so Update can clear it
      // before it is ever shown; clearing it cancels the show.
      Invoke("ShowCurrentMessage", tutorial.delay);
    }

    // The entry leaves the queue whether or not it was shown, so each queued entry is triggered at
    // most once. Remove takes the first entry equal by value.
    m_pending.Remove(tutorial);
  }

  void ShowCurrentMessage()
  {
    // The message is looked up by m_current when the delayed call fires, not when it is scheduled.
    NUSingletonMonoBehaviour<HUD>.Instance.TutorialBox(tutorials[m_current].message);
  }

  public void AddTutorial(eTut tutorial)
  {
    // No delay, and the entry expires if it is not triggered within 5 s of being queued.
    AddTutorial(tutorial, 0, 5);
  }

  public void AddTutorial(eTut tutorial, float delay)
  {
    AddTutorial(tutorial, delay, 5f);
  }

  public void AddTutorial(eTut tutorial, float delay, float expires)
  {
    Tut t;
    t.type = tutorial;
    t.delay = delay;
    t.stamp = Time.time;
    t.expires = expires;
    m_pending.Add(t);
  }

  void ClearTutorial()
  {
    // Cancelling here stops a still-pending show from firing after m_current has become NONE.
    CancelInvoke("ShowCurrentMessage");
    NUSingletonMonoBehaviour<HUD>.Instance.ClearTutorial();
    m_current = eTut.NONE;
  }

  public void GameStarted()
  {
    m_bGameStarted = true;
  }

  public static void MoveOccurred()
  {
    m_bMoveOccurred = true;
  }

  static bool MoveTutorialComplete()
  {
    return m_bMoveOccurred;
  }

  public static void ShootOccurred()
  {
    m_bShootOccurred = true;
  }

  static bool ShootTutorialComplete()
  {
    return m_bShootOccurred;
  }

  static bool DoorLockTutorialComplete()
  {
    m_DoorLockTimer -= Time.deltaTime;
    return m_DoorLockTimer <= 0f;
  }

  public static void BombUsed()
  {
    m_bUsedBomb = true;
  }
  static bool BombTutorialComplete()
  {
    m_BombTimer -= Time.deltaTime;

    return m_BombTimer <= 0f || m_bUsedBomb;
  }

  static bool WeaponSwitchTutorialComplete()
  {
    m_WeaponSwitchTimer -= Time.deltaTime;
    // A weapon button press within the last second (WeaponButtonPressed sets 1 s and Update counts
    // it down) completes this at once. Otherwise the 8 s countdown has to run out. Because the
    // starting value is 1, this also completes if the check comes within the first second after
    // the game starts.
    if (m_WeaponPressedTimer > 0f)
    {
      m_WeaponSwitchTimer = 0f;
    }
    return m_WeaponSwitchTimer <= 0f;
  }

  public static void WeaponButtonPressed()
  {
    // Opens a 1 s window that Update counts down and WeaponSwitchTutorialComplete reads.
    m_WeaponPressedTimer = 1f;
  }

  static bool UpgradeTutorialComplete()
  {
    m_WeaponUpgradeTimer -= Time.deltaTime;
    return m_WeaponUpgradeTimer <= 0f;
  }

  static bool BookTutorialComplete()
  {
    m_BookTimer -= Time.deltaTime;
    return m_BookTimer <= 0f || m_BookUsed;
  }

  public static void BookUsed()
  {
    m_BookUsed = true;
  }

  static bool MaxWeaponsTutorialComplete()
  {
    m_MaxWeaponTimer -= Time.deltaTime;
    return m_MaxWeaponTimer <= 0f;
  }

  static bool MaxBooksTutorialComplete()
  {
    m_MaxBookTimer -= Time.deltaTime;
    return m_MaxBookTimer <= 0f;
  }

  static bool TreasureTutorialComplete()
  {
    m_TreasureTimer -= Time.deltaTime;
    return m_TreasureTimer <= 0f;
  }

  void Update()
  {
    if (m_bGameStarted)
    {
      // The press window only counts down after GameStarted.
      if (m_WeaponPressedTimer > 0f)
      {
        m_WeaponPressedTimer -= Time.deltaTime;
      }

      if (m_delay > 0)
      {
        m_delay -= Time.deltaTime;
      }

      // The current tutorial is polled every frame. When it finishes, the HUD box is cleared and a
      // 2 s gap is set before the next one.
      if (m_current != eTut.NONE)
        if (tutorials[m_current].IsCompleteCallback())
        {
          ClearTutorial();
          m_delay = 2f;
        }


      // Only one tutorial is handled at a time, first in first out. TriggerTutorial removes the
      // entry, so the next frame looks at the following one.
      if (m_delay <= 0 && m_pending.Count > 0 && m_current == eTut.NONE)
      {
        TriggerTutorial(m_pending[0]);
      }
    }
  }

}
