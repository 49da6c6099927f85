/*
 * On start, makes the Menu on the object named BuyNow show its buy-now page.
 */
using UnityEngine;

public class BuyNow:MonoBehaviour
{
	void Start ()
	{	
		GameObject oMenu = GameObject.Find("BuyNow");
		Menu pm = (Menu) oMenu.GetComponent("Menu");
		pm.ShowBuyNowPage();
	}
}
