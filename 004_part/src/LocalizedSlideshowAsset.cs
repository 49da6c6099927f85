using UnityEngine;

public class LocalizedSlideshowAsset : LocalizedAsset
{
	public string _assetExtension = "tga";
		
	#region implemented abstract members of LocalizedAsset
	public override void LoadAssets ()
	{	
		
		SlideshowContainer pm = (SlideshowContainer) gameObject.GetComponent ("SlideshowContainer");
		
		if (pm != null) {
			// The length of textureNameArray only bounds the loop, and it matches
			// pm._textures.Length.
			string[] textureNameArray = new string[pm._textures.Length];
			for(int i = 0; i < textureNameArray.Length; ++i){
				pm._textures[i] = TranslateAsset(pm._textures[i]);
			}	

			if (pm._textureBackground!=null)
				pm._textureBackground = TranslateAsset(pm._textureBackground);
		}

		
		// A Slideshow on the same object gets its done texture translated as well, independent of
		// the container.
		Slideshow pm2 = (Slideshow) gameObject.GetComponent ("Slideshow");
		if (pm2 != null) {
			if (pm2._textureDone != null)
				pm2._textureDone = TranslateAsset(pm2._textureDone);
		}

	}
	#endregion
}
