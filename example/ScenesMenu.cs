// The front-end scenes besides the main menu, built the way their scene files would hold them.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterMenuScenes()
	{
		// Only the LITE table names "BuyNow" (as its id 13, which the full table gives level3-2), so
		// here it has an id of its own, after the full table's last.
		Host.AddScene(28, "BuyNow", () => Build(BuyNowScene));
	}

	/// <summary>
	/// The BuyNow scene: a "BuyNow" object with Menu, LocalizedMenu and BuyNow, which opens the page.
	/// It comes over the GameManager scene, which brings the camera and the sounds.
	/// </summary>
	public static void BuyNowScene()
	{
		GameObject buyNow = Root("BuyNow");
		FillMenu(buyNow.AddComponent<Menu>());
		buyNow.AddComponent<LocalizedMenu>();
		buyNow.AddComponent<BuyNow>();
	}
}
