/// <summary>
/// Replaces the sibling LoadingScreen's _texture, when both exist, with its version for the current
/// language.
/// </summary>
public class LocalizedLoadingScreen : LocalizedAsset
{
	public string _assetExtension = "tga";
		
	#region implemented abstract members of LocalizedAsset
	public override void LoadAssets ()
	{	
		LoadingScreen loadingScreen = (LoadingScreen) gameObject.GetComponent ("LoadingScreen");
		
		if (loadingScreen != null) {
			if(loadingScreen._texture != null)
				loadingScreen._texture = TranslateAsset(loadingScreen._texture);
		}
	}
	#endregion
}
