/// <summary>
/// Replaces each button and page texture of the sibling Menu, including every element of its sound
/// and volume button arrays, with the current-language version. The observer runs this again after
/// a language change.
/// </summary>
public class LocalizedMenu : LocalizedAsset
{	
		#region implemented abstract members of LocalizedAsset
		public override void LoadAssets ()
		{	
		Menu pm = (Menu) gameObject.GetComponent ("Menu");
		
		if (pm != null) {
			// No per-field null checks are needed: TranslateAsset returns null for a null texture,
			// so unset fields stay null.
			pm._startLevelTexture = TranslateAsset(pm._startLevelTexture);
			pm._buttonCancel = TranslateAsset(pm._buttonCancel);
			pm._buttonBack = TranslateAsset(pm._buttonBack);
			pm._buttonClearData = TranslateAsset(pm._buttonClearData);
			pm._buttonCredits = TranslateAsset(pm._buttonCredits);
			pm._buttonOtherGames = TranslateAsset(pm._buttonOtherGames);
			pm._buttonUnlockAll = TranslateAsset(pm._buttonUnlockAll);
			pm._buttonResume = TranslateAsset(pm._buttonResume);
			pm._buttonQuit = TranslateAsset(pm._buttonQuit);
			pm._buttonBuyNow = TranslateAsset(pm._buttonBuyNow);
			pm._buttonNoThanks = TranslateAsset(pm._buttonNoThanks);
			pm._buttonLanguage = TranslateAsset(pm._buttonLanguage);
			
			pm._buyNowTexture = TranslateAsset(pm._buyNowTexture);
			pm._buttonStart = TranslateAsset(pm._buttonStart);
			pm._buttonOptions = TranslateAsset(pm._buttonOptions);
			pm._buttonExit = TranslateAsset(pm._buttonExit);
			pm._buttonAchievements = TranslateAsset(pm._buttonAchievements);
			pm._buttonLeaderboard = TranslateAsset(pm._buttonLeaderboard);
			pm._buttonSignIn = TranslateAsset(pm._buttonSignIn);
			pm._buttonSignOut = TranslateAsset(pm._buttonSignOut);
			pm._buttonSave = TranslateAsset(pm._buttonSave);
			pm._buttonLoad = TranslateAsset(pm._buttonLoad);
			pm._buttonDataOptions = TranslateAsset(pm._buttonDataOptions);
			
			// Both arrays must be assigned, since their Length is read. Elements are replaced in
			// place, so the Menu sees the new textures through its own arrays.
			for (int i = 0; i < pm._buttonsSound.Length; ++i) {
				pm._buttonsSound[i] = TranslateAsset(pm._buttonsSound[i]);
			}
			
			for (int i = 0; i < pm._buttonsVolume.Length; ++i) {
				pm._buttonsVolume[i] = TranslateAsset(pm._buttonsVolume[i]);
			}
		}
	}
	#endregion
}
