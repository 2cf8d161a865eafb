/// <summary>
/// Plain singleton for classes that are not components; the instance is made on first use.
/// </summary>
public class NUSingleton<T> where T : class, new()
{
	private static T m_instance;
	
	public static T Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new T();
			}
			
			return m_instance;
		}
	}
	
	public static bool isInstanceNull
	{
		get { return m_instance == null; }
	}
}
