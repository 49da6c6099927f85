/*
 * Base for lazily created singleton components. Instance adds T to a new object, and Awake, run
 * during that AddComponent, stores the instance; InitOnInstantiate then runs only for objects
 * created this way.
 */
using UnityEngine;

public class ManagerSingleton<T> : MonoBehaviour where T : Component
{
	protected static T _instance;

	public static string Name
	{
		get
		{
			return typeof(T).ToString() + "Singleton";
		}
	}

	private static T Instantiate()
	{
		GameObject singleton = new GameObject(Name);
		return singleton.AddComponent<T>();
	}

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				ManagerSingleton<T> instance = Instantiate() as ManagerSingleton<T>;
				instance.InitOnInstantiate();
			}
			return _instance; 
		}
	}

	protected virtual void Awake() 
	{
		if(_instance == null)
		{
			_instance = this as T;
		}
		else if (_instance != this)
		{
			// A second instance destroys its whole GameObject, not just the component.
			Destroy(gameObject);
		}
	}

	protected virtual void InitOnInstantiate() {}
}
