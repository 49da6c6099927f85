/*
 * Full-screen offer page drawn with immediate-mode GUI: it paints its background and two buttons
 * in a 480 by 320 layout space. Buying opens the store page. Refusing fails the running level or,
 * outside a level, returns to the previous page.
 */
using UnityEngine;

public class BuyNowMenuPage : MenuPage
{
	public BuyNowMenuPage(Menu menu) : base(menu)
	{
	}
	
	public override void OnGUI()
	{
		base.OnGUI();

		if (GetMenu().GetBuyNowBackgroundTexture() != null)
			GUI.DrawTexture(ScaledRect(0, 0, 480, 320, true), GetMenu().GetBuyNowBackgroundTexture());
		
		if (ScalableButton(18, 271, 285, 45, GetMenu()._buttonBuyNow) == true)
		{
			GetMenu().PlaySoundOnButtonPressed(1);
			Application.OpenURL("http://www.studio.example/games/chop-chop-ninja/app-store");
		}
		if (ScalableButton(308, 278, 156, 32, GetMenu()._buttonNoThanks) == true)
		{
			GetMenu().PlaySoundOnButtonPressed(0);
			if (LevelManager.Instance().GetCurrentLevel()!=null)
				LevelManager.Instance().LevelFailed();
			else
				GetMenu().PopMenuPage();
		}
	}
	
	public override string Label()
	{
		return "Buy Now!";
	}
}
