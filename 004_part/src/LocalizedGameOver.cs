public class LocalizedGameOver : LocalizedAsset
{
	public string _assetExtension = "tga";
		
		#region implemented abstract members of LocalizedAsset
		/// <summary>
		/// Translates GameOver._gameOver only when the component and the texture are both present.
		/// </summary>
		public override void LoadAssets ()
		{	
		GameOver pm = (GameOver) gameObject.GetComponent ("GameOver");
		
		if (pm != null) {
			if(pm._gameOver != null)
				pm._gameOver = TranslateAsset(pm._gameOver);
			}
		}
		#endregion
}
