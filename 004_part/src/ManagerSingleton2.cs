/*
 * Lazily created singleton base. Instance stores the new component itself, Init runs once from the
 * first Awake, and any later instance destroys its GameObject.
 */
using UnityEngine;

public class ManagerSingleton2<T> : MonoBehaviour where T : Component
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
				_instance = Instantiate();
			}
			return _instance; 
		}
	}

	protected virtual void Awake() 
	{
		if(_instance == null)
		{
			_instance = this as T;
			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected virtual void Init() {}
}
