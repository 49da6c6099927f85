using System;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
	//Reference for the singlton globalLocal pattern
	private static LocalizationManager _instance = null;

	public static readonly string _defaultLanguage = "english";
	public static readonly string _languageKey = "_language";

	private string _currentLanguage;
	private AssetBundle _localizedAssets;

	//Accessor for the globalLocal pattern
	public static LocalizationManager Instance() 
	{
		if (_instance == null) {
			GameObject container = new GameObject("LocalizationManagerSingleton");
			// _instance is set before LoadLanguagePref, so the Instance() call inside
			// ChangeLanguage returns this object instead of building another.
			_instance = (LocalizationManager)container.AddComponent ("LocalizationManager");
			// Keeps the manager alive across scene loads.
			DontDestroyOnLoad (_instance);
			
			_instance.LoadLanguagePref ();

		}
		
		return _instance;
	}
	
	/*
	 * Looks up the languagekey in PlayerPrefs and sets the language accordingly
	 * If the key is not present, set language to _defaultLanguage
	 */
	public void LoadLanguagePref()
	{
		string lang;
		if(PreviewLabs.PlayerPrefs.HasKey(_languageKey))
		{
			// The saved value is an index into _supportedLanguages. Reordering that array changes
			// what old saves mean, and an index outside it throws.
			int langIndex = PreviewLabs.PlayerPrefs.GetInt(_languageKey);
			lang = Localization._supportedLanguages[langIndex];
		} else {
			lang = _defaultLanguage;
		}
		ChangeLanguage(lang);
	}
	
	/*
	 * Changes the language internally and updates the savestate
	 */
	public void ChangeLanguage(string lang)
	{
		// Unsupported names are ignored and the language stays as it was. Reselecting the current
		// language skips the save. On first load _currentLanguage is null, so the default is set
		// and saved.
		if (Localization.AssertLanguage(lang) && !lang.Equals (Instance()._currentLanguage)) {
			//Change language internally
			_currentLanguage = lang;
			//Save state
			PreviewLabs.PlayerPrefs.SetInt (_languageKey, Array.IndexOf(Localization._supportedLanguages, lang));
		}
	}
	
	/*
	 * Loads an asset located in the folder localized and specific to the current language
	 * Returns null if no such asset is found
	 */
	public UnityEngine.Object LoadAsset(string assetName)
	{
		// For example, "Localization/french/title" for asset "title" in French.
		return Resources.Load ("Localization/" + _currentLanguage + "/" + assetName);
	}
	
	public string GetCurrentLanguage()
	{
		return _currentLanguage;
	}
	
	public AssetBundle GetLocalizedAssets()
	{
		return _localizedAssets;
	}
	
	//private methods
	private static string GetAssetBundlePath(string lang)
	{
		return "Assets/Resources/LocalizedAssetBundle_" + lang + ".unity3d";
	}

	/*
	 * Converts a language to an extension added to each resource name to retrieve the resource localized for the particular language
	 */
	public static string LanguageToExtension(string lang)
	{
		string toreturn = null;
		// English adds no suffix, and any unlisted language returns null.
		switch (lang) {
		case "english":
			toreturn = string.Empty;			
			break;
		case "french":
			toreturn = "_fr";
			break;
		}
		return toreturn;
	}

	public string CurrentLanguageToExtension()
	{
		return LanguageToExtension (_currentLanguage); 
	}

	public bool LocalizedAssetsLoaded()
	{
		return _localizedAssets != null;
	}
}
