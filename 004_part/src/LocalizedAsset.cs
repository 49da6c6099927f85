/*
 * Base for components that swap their textures for the current language. Start registers the
 * component with LocalizedAssetsObserver and calls LoadAssets, which subclasses implement with
 * TranslateAsset.
 */
using UnityEngine;


public abstract class LocalizedAsset : MonoBehaviour
{

	public abstract void LoadAssets ();
	
	public Texture TranslateAsset (Texture initTexture)
	{
		Texture translatedTexture = null;
		if (initTexture != null) {
			translatedTexture = TranslateAsset (initTexture.name);
		}
		
		return translatedTexture;
	}
	
		
	private string StripLanguageExtension (string assetName)
	{
		string unLocalizedAssetName = assetName;
		char[] assetNameChar = assetName.ToCharArray ();
		// A name whose third-from-last character is '_' loses that suffix: "title_en" becomes
		// "title", while "ab" and "title" stay as they are.
		if (assetName.Length >= 3 && assetNameChar [assetName.Length - 3] == '_') {
			unLocalizedAssetName = assetName.Substring (0, assetName.Length - 3);
		}
		
		return unLocalizedAssetName;
	}
	
	public Texture TranslateAsset (string assetName)
	{
		Texture translatedTexture = null;
		// The stripped name plus the current language's extension is loaded through
		// LocalizationManager; a null texture in the other overload returns null without loading.
		string localizationAssetName = StripLanguageExtension (assetName) 
				+ LocalizationManager.Instance ().CurrentLanguageToExtension ();
		translatedTexture = (Texture)LocalizationManager.Instance ().LoadAsset (localizationAssetName);
		return translatedTexture;
	}
	
#region overide childs

	public void Start ()
	{
		LocalizedAssetsObserver.Instance ().AddLocalizedAsset (this);
		LoadAssets ();
	}

#endregion
}
