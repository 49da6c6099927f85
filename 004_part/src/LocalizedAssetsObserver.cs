using System.Collections;
using UnityEngine;
//Observer pour mettre a jour les images quand un changement de langue a lieu
public class LocalizedAssetsObserver : MonoBehaviour
{
    private static LocalizedAssetsObserver _instance = null;

    private ArrayList _observers = new ArrayList();

    /// <summary>
    /// Created lazily on first use. The instance is a component on a new GameObject, so _instance
    /// becomes null again once that object is destroyed, for example on a scene load unless it is
    /// kept alive elsewhere.
    /// </summary>
    public static LocalizedAssetsObserver Instance()
    {
        if (_instance == null)
        {
            GameObject gObj = new GameObject("LocalizedAssetsObserverSingleton");
		
            _instance = (LocalizedAssetsObserver)gObj.AddComponent("LocalizedAssetsObserver");
        }
        return _instance;
    }

    /// <summary>
    /// Duplicates are not checked and entries are never removed, so destroyed assets stay in the
    /// list.
    /// </summary>
    public void AddLocalizedAsset(LocalizedAsset asset)
    {
        _observers.Add(asset);
    }
   

    /// <summary>
    /// Call this after a language change so that every registered asset reloads its textures;
    /// destroyed ones are passed over.
    /// </summary>
    public void ReloadAllAssets()
    {
        foreach (LocalizedAsset locObject in _observers)
        {
            if (locObject != null) locObject.LoadAssets();
        }
    }


}
