using UnityEngine;

/// <summary>
/// Base of a scene's one-of-a-kind components. Instance is the scene's object of type T, a subclass
/// included, looked up once and kept while it lives; it is null when the scene holds none.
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
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	/// <summary>
	/// True when this is the instance. A second one, such as the copy a scene brings back after the
	/// first was kept across the load, destroys itself and returns false.
	/// </summary>
	protected bool CheckInstance()
	{
		if (Instance == null || Instance == this)
		{
			instance = this as T;
			return true;
		}
		Destroy(this);
		return false;
	}
}
