using UnityEngine;

/// <summary>
/// Base of the game's single-instance components. Instance finds the scene's object of type T
/// and caches it; once that object is destroyed it looks again.
/// </summary>
public class SingletonMonoBehaviourFast<T> : MonoBehaviour where T : SingletonMonoBehaviourFast<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}
}
