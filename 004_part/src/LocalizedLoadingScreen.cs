public class LocalizedLoadingScreen : LocalizedAsset
{
	public string _assetExtension = "tga";
		
	#region implemented abstract members of LocalizedAsset
	/// <summary>
	/// Translates LoadingScreen._texture only when the component and the texture are both present.
	/// </summary>
	public override void LoadAssets ()
	{	
		LoadingScreen pm = (LoadingScreen) gameObject.GetComponent ("LoadingScreen");
		
		if (pm != null) {
			if(pm._texture != null)
				pm._texture = TranslateAsset(pm._texture);
		}
	}
	#endregion
}
