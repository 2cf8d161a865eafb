/*
 * Holds the current level theme in m_Theme and answers lookups keyed by it: prefab paths for
 * decorators and obstacles, room names, a boss room name, the level's pawn element and how many
 * obstacles a level needs. SetThemeByLevel or SetTheme chooses the theme first, and the Get
 * methods then read from tables that hold an entry for every eTheme value, so indexing them never
 * misses a key. GetDecorator and GetObstacle load and instantiate a random prefab from Resources,
 * while GetRoom and GetBossRoom only return names.
 */
using UnityEngine;
using System.Collections.Generic;

public class Theme : NUSingletonMonoBehaviour<Theme>
{
	/// <summary>
	/// SetRandomTheme relies on THEME_NONE staying the last member, since it draws only from the
	/// values below the last one.
	/// </summary>
	public enum eTheme
	{
		THEME_SEWER = 0,
		THEME_MINES,
		THEME_STOCKROOM,
		THEME_VAULT,
		THEME_NONE,
	}

	/// <summary>
	/// Stockroom, vault and none have empty lists, so GetDecorator returns null for those themes.
	/// </summary>
	Dictionary<eTheme, List<string>> m_Decorators = new Dictionary<eTheme, List<string>>
	{
		{
			eTheme.THEME_SEWER,
			new List<string>
			{
				"Prefabs/Environments/Sewers/sewers_vent01",
				"Prefabs/Environments/Sewers/sewers_valve01",
			}
		},

		{
			eTheme.THEME_MINES,
			new List<string>
			{
				"Prefabs/Environments/Sewers/sewers_vent01",
			}
		},

		{
			eTheme.THEME_STOCKROOM,
			new List<string>
			{
			}
		},

		{
			eTheme.THEME_VAULT,
			new List<string>
			{
			}
		},


	    { eTheme.THEME_NONE, new List<string> { } },
	};


	Dictionary<eTheme, List<string>> m_Obstacles = new Dictionary<eTheme, List<string>>
	{
		{
			eTheme.THEME_SEWER,
			new List<string>
			{
				"Prefabs/Environments/Sewers/sewers_barrel01",
				"Prefabs/Environments/Sewers/sewers_barrel03",
				"Prefabs/Environments/Sewers/sewers_crudobstacle",
			}
		},

		{
			eTheme.THEME_MINES,
			new List<string>
			{
				"Prefabs/Environments/Obstacle",
				"Prefabs/Environments/Mines/mine_lavarockobstacle",
			}
		},

		{
			eTheme.THEME_STOCKROOM,
			new List<string>
			{
				"Prefabs/Environments/Obstacle",
				"Prefabs/Environments/Stockroom/Stockroom_boxes01",
				"Prefabs/Environments/Stockroom/Stockroom_boxes02",
			}
		},

		{
			eTheme.THEME_VAULT,
			new List<string>
			{
				"Prefabs/Environments/Conspiratorium/Conspiratorium_batteryobstacle",
				"Prefabs/Environments/Conspiratorium/DataCube",
			}
		},

	    { eTheme.THEME_NONE, new List<string> { "Prefabs/Environments/Obstacle" } },
	};

	Dictionary<eTheme, List<string>> m_Rooms = new Dictionary<eTheme, List<string>>
	{
		{
			eTheme.THEME_SEWER,
			new List<string>
			{
				"Sewer01",
				"Sewer02",
				"Sewer03",
				"Sewer04",
				"Sewer05",
				"Sewer06",
				"Sewer07",
				"Sewer08",
			}
		},

		{
			eTheme.THEME_MINES,
			new List<string>
			{
				"Mines01",
				"Mines02",
				"Mines03",
				"Mines04",
				"Mines05",
				"Mines06",
				"Mines07",
				"Mines08",
			}
		},

		{
			eTheme.THEME_STOCKROOM,
			new List<string>
			{
				"StockRoom01",
				"StockRoom02",
				"StockRoom03",
				"StockRoom04",
			}
		},

		{
			eTheme.THEME_VAULT,
			new List<string>
			{
				"Conspiratorium02",
				"Conspiratorium01",
				"Conspiratorium03",
				"Conspiratorium04",
				"Conspiratorium05",
			}
		},

	    { eTheme.THEME_NONE, new List<string> { "Room1", "Room2", "Room3" } },
	};

	Dictionary<eTheme, Pawn.ePawnElement> m_LevelElement = new Dictionary<eTheme, Pawn.ePawnElement>
	{
		{ eTheme.THEME_SEWER, Pawn.ePawnElement.SEWER },
		{ eTheme.THEME_MINES, Pawn.ePawnElement.FIRE },
		{ eTheme.THEME_STOCKROOM, Pawn.ePawnElement.NONE },
		{ eTheme.THEME_VAULT, Pawn.ePawnElement.ROBOT },
		{ eTheme.THEME_NONE, Pawn.ePawnElement.NONE },
	};

	Dictionary<eTheme, int> m_reqObstacleCount = new Dictionary<eTheme, int>
	{
		{ eTheme.THEME_SEWER, 5 },
		{ eTheme.THEME_MINES, 5 },
		{ eTheme.THEME_STOCKROOM, 3 },
		{ eTheme.THEME_VAULT, 5 },
		{ eTheme.THEME_NONE, 3 },
	};

	/// <summary>
	/// Every eTheme member has an entry, so this lookup only fails for a value cast from an
	/// out-of-range int, which raises KeyNotFoundException.
	/// </summary>
	public int GetNumberOfRequiredObstacles()
	{
		return m_reqObstacleCount[m_Theme];
	}

	public eTheme m_Theme = eTheme.THEME_NONE;

	public void SetRandomTheme()
	{
		// Random.Range with ints excludes the maximum: five members minus one gives 0 to 3, so
		// THEME_NONE is never picked. Only m_Theme changes here; ThemeSpecificScripts is not run.
		int theme = Random.Range(0, System.Enum.GetValues(typeof(eTheme)).Length - 1);

		m_Theme = (eTheme)theme;
	}

	public void SetTheme(eTheme theme)
	{
		m_Theme = theme;

		// Each call creates a fresh GameObject for the new theme.
		ThemeSpecificScripts();
	}


	public void SetThemeByLevel(int level)
	{
	    switch (level)
	    {
	        case 1: SetTheme(eTheme.THEME_STOCKROOM); break;
	        case 2: SetTheme(eTheme.THEME_SEWER); break;
	        case 3: SetTheme(eTheme.THEME_VAULT); break;
	        case 4: SetTheme(eTheme.THEME_MINES); break;
	        // Level 0, negative levels and levels above 4 all get a random theme.
	        default: SetRandomTheme(); break;
	    }
	}

	public GameObject GetDecorator()
	{
		List<string> decos = m_Decorators[m_Theme];

		if (decos.Count <= 0)
		{
			return null;
		}

		// The int overload excludes the upper bound, so every index from 0 to Count - 1 can come
		// up.
		int rnd = Random.Range(0, decos.Count);

		// Paths are Resources paths; a path with no asset makes Resources.Load return null, and
		// Instantiate then throws.
		return (GameObject)GameObject.Instantiate(Resources.Load(decos[rnd]));
	}

	public Obstacle GetObstacle()
	{
		List<string> obstacles = m_Obstacles[m_Theme];

		if (obstacles.Count <= 0)
		{
			return null;
		}

		int rnd = Random.Range(0, obstacles.Count);

		GameObject child = (GameObject)GameObject.Instantiate(Resources.Load(obstacles[rnd]));

		// Returns null when the instantiated prefab has no Obstacle component.
		return child.GetComponent<Obstacle>();
	}

	public string GetRoom()
	{
		List<string> rooms = m_Rooms[m_Theme];

		if (rooms.Count <= 0)
		{
			return null;
		}

		int rnd = Random.Range(0, rooms.Count);

		// Only the name is returned; nothing is loaded here.
		return rooms[rnd];
	}

	public string GetBossRoom()
	{
		if (m_Theme == eTheme.THEME_SEWER)
		{
			return "Sewer_boss";
		}
		else if (m_Theme == eTheme.THEME_MINES)
		{
			return "Mines_boss";
		}
		
		else if (m_Theme == eTheme.THEME_STOCKROOM)
		{
			return "Stockroom_boss";
		}

		// THEME_VAULT and THEME_NONE both end here.
		return "Conspiratorium_boss";
	}

	public Pawn.ePawnElement GetLevelElement()
	{
		return m_LevelElement[m_Theme];
	}

	void ThemeSpecificScripts()
	{
		// The object is named after the enum member, for example THEME_MINES. Stockroom and none
		// get an object with no theme component because the switch has no case for them.
		GameObject go = new GameObject(m_Theme.ToString());

		switch (m_Theme)
		{
			case eTheme.THEME_VAULT:
				go.AddComponent<Conspiratorium>();
				break;
			case eTheme.THEME_MINES:
				go.AddComponent<Mines>();
				break;
			case eTheme.THEME_SEWER:
				go.AddComponent<Sewers>();
				break;
		}

	}
}
