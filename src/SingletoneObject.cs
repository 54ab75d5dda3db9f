using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the managers that live once for the whole run. BaseScene creates each one in Awake
/// through CreateInstance; the object survives scene loads and is torn down by OnDestroyObject,
/// which BaseScene calls on quit.
/// </summary>
public class SingletoneObject<T> : MonoBehaviour where T : MonoBehaviour
{
	#region Variable
	private static T g_instance = null;
	#endregion

	#region Properties
	/// <summary>
	/// The one instance. Reading it before CreateInstance makes a plain instance, so a manager is
	/// never read as null.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (g_instance == null)
			{
				CreateInstance();
			}
			return g_instance;
		}
	}
	#endregion

	#region Create
	/// <summary>
	/// Makes the instance on a new object named after the type, unless one already exists.
	/// </summary>
	public static void CreateInstance()
	{
		if (g_instance != null)
		{
			return;
		}

		g_instance = FindObjectOfType<T>();
		if (g_instance == null)
		{
			g_instance = new GameObject(typeof(T).Name).AddComponent<T>();
		}
	}

	/// <summary>
	/// Makes the instance from the prefab at prefabPath (under Resources), unless one already exists.
	/// </summary>
	public static void CreateInstance(string prefabPath)
	{
		if (g_instance != null)
		{
			return;
		}

		GameObject goInstance = Instantiate(Resources.Load<GameObject>(prefabPath));
		goInstance.name = typeof(T).Name;
		g_instance = goInstance.GetComponent<T>();
		if (g_instance == null)
		{
			g_instance = goInstance.AddComponent<T>();
		}
	}
	#endregion

	#region MonoBehaviour
	public virtual void Awake()
	{
		g_instance = this as T;
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += SceneLoadedEvent;
	}

	/// <summary>
	/// Releases the instance and its object; the next read of Instance makes a new one.
	/// </summary>
	public virtual void OnDestroyObject()
	{
		SceneManager.sceneLoaded -= SceneLoadedEvent;
		if (g_instance == this)
		{
			g_instance = null;
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Called after every scene load while the instance lives.
	/// </summary>
	protected virtual void SceneLoadedEvent(Scene scene, LoadSceneMode SceneMode)
	{
	}
	#endregion
}
