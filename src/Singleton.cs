using UnityEngine;

/// <summary>
/// Instance finds the live T, or makes a GameObject with one that is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();

				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
			}

			return instance;
		}
	}
}
