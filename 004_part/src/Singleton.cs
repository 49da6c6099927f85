/*
 * Hands out one shared LocalizationManager. It is created on the first call, on a new object that
 * survives scene loads.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Singleton : MonoBehaviour
{
    private static LocalizationManager _instance = null;
    public static LocalizationManager Instance()
    {
        if( _instance == null )
        {
            GameObject singletonObject = new GameObject("LocalizationManagerSingleton");
            _instance = (LocalizationManager) singletonObject.AddComponent("LocalizationManager");
            // Passing the component keeps its whole GameObject when scenes change.
            DontDestroyOnLoad(_instance);
        }
        return _instance;
    }
}
