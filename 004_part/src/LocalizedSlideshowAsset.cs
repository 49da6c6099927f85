/*
 * Translates the textures of a SlideshowContainer and the done texture of a Slideshow on the same
 * object; either component may be absent.
 */
using UnityEngine;

public class LocalizedSlideshowAsset : LocalizedAsset
{
	public string _assetExtension = "tga";
		
	#region implemented abstract members of LocalizedAsset
	public override void LoadAssets ()
	{	
		
		SlideshowContainer container = (SlideshowContainer) gameObject.GetComponent ("SlideshowContainer");
		
		if (container != null) {
			// The length of textureNameArray only bounds the loop, and it matches
			// container._textures.Length.
			string[] textureNameArray = new string[container._textures.Length];
			for(int i = 0; i < textureNameArray.Length; ++i){
				// Entries are replaced in place, and a null entry stays null.
				container._textures[i] = TranslateAsset(container._textures[i]);
			}	

			if (container._textureBackground!=null)
				container._textureBackground = TranslateAsset(container._textureBackground);
		}

		
		// The Slideshow is handled on its own, so it is translated even when no container is
		// present.
		Slideshow slideshow = (Slideshow) gameObject.GetComponent ("Slideshow");
		if (slideshow != null) {
			if (slideshow._textureDone != null)
				slideshow._textureDone = TranslateAsset(slideshow._textureDone);
		}

	}
	#endregion
}
