/*
 * Scene entry point. Awake gets the GameManager, HUD and GameCamera singletons and activates their
 * objects. Start passes singleRoom to LevelLoaded and, if that returns false, destroys any object
 * named Debug.
 */
using UnityEngine;

public class GameBootstrap : MonoBehaviour
{
	public bool singleRoom;
	
	private GameManager m_game;
	private HUD m_hud;
	private GameCamera m_camera;
	
	void Awake()
	{
		m_game = GameManager.Instance;
		m_hud = HUD.Instance;
		m_camera = GameCamera.Instance;
		
		m_game.gameObject.SetActive(true);
		m_hud.gameObject.SetActive(true);
		m_camera.gameObject.SetActive(true);
	}

	void Start()
	{
		bool bLoadedFromClient = m_game.LevelLoaded(singleRoom);

		if (!bLoadedFromClient)
		{
			GameObject gbDebug = GameObject.Find("Debug");
			if (gbDebug != null)
			{
				Destroy(gbDebug);
			}
		}
	}
}
