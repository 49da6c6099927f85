/*
 * Notice page shown after saved data is wiped, with one back button that is also the cancel
 * target. Because it replaced the confirmation page, going back pops to the page under that one.
 */
using UnityEngine;

public class ReportDataClearedMenuPage : MenuPage
{
     public ReportDataClearedMenuPage(Menu menu) : base(menu)
     {
     }

	public override void LoadButtons()
	{
		AddButton(0.5f, 0.6f, 0.175f, 2, BackButtonAction);
		
		cancel = 0;
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void OnGUI()
	{
		base.OnGUI ();	
		
		if (GetMenu().GetOptionsBackgroundTexture() != null)
			GUI.DrawTexture(ScaledRect(0, 0, 480, 320), GetMenu().GetOptionsBackgroundTexture());

        // The label's coordinates use the same 480 by 320 space as the background.
        GUI.Label(ScaledRect(120, 105, 240, 60, true), Localization.Translate("All data has been cleared"), BigCenteredLabelText(Color.black));

		if (RenderButton(0, GetMenu()._buttonBack))
			BackButtonAction();
	}
	
	public void BackButtonAction()
	{
		GetMenu().PlaySoundOnButtonPressed(1);
		GetMenu().PopMenuPage();
	}
	
	public override string Label()
	{
		return "All save game data has been cleared.";
	}
}
