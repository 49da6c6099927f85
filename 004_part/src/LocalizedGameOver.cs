/// <summary>
/// Replaces the GameOver component's _gameOver texture, when both exist, with its version for the
/// current language.
/// </summary>
public class LocalizedGameOver : LocalizedAsset
{
	public string _assetExtension = "tga";
		
		#region implemented abstract members of LocalizedAsset
		public override void LoadAssets ()
		{	
		GameOver gameOver = (GameOver) gameObject.GetComponent ("GameOver");
		
		if (gameOver != null) {
			if(gameOver._gameOver != null)
				gameOver._gameOver = TranslateAsset(gameOver._gameOver);
			}
		}
		#endregion
}
