using UnityEngine;

/// <summary>
/// Base of the game's scene-wide components. Instance finds the scene's T, or makes one on a new
/// object that is kept across scene loads and named so no scene object lookup can find it.
/// </summary>
public class NUSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;
	
	public static T Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType<T>();
				
				if(m_instance == null)
				{
					GameObject go = new GameObject("_" + typeof(T).Name + "Singleton");
					DontDestroyOnLoad(go);
					m_instance = go.AddComponent<T>();
				}
			}
			
			return m_instance;
		}
	}
	
	/// <summary>
	/// Lets teardown code skip work instead of making a new instance through Instance.
	/// </summary>
	public static bool isInstanceNull
	{
		get { return m_instance == null; }
	}
	
	public virtual void Awake()
	{
		m_instance = this as T;
	}
}
