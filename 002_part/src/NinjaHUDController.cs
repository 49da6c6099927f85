/*
 * Slides five HUD elements between a shown position, captured in Start, and a hidden offset. Each
 * PostStateUpdate call eases every element toward its target. An element shows while HUD_Activated
 * holds and either its value changed recently or IdleShowHud returns true, while the pause menu
 * shows only on the idle condition. Start must run first, since the shown positions stay zero
 * until then.
 */
using UnityEngine;

[System.Serializable]
public class NinjaHUDController : MonoBehaviour {
	
	public TextMesh HUD_Coin;
	public TextMesh HUD_Score;
	public Transform HUD_Energy;
	public TextMesh HUD_Lifes;
	public Transform HUD_PauseMenu;
	
	bool HUD_Activated = true;
	
	int CoinCount;
	/// <summary>
	/// Time.time of the last coin change; the coin text stays shown for 4 seconds after it.
	/// </summary>
	float PickedCoinTime;
	Vector3 initPositionHUD_Coin = Vector3.zero;
	
	int Score;
	float ScoredTime;
	Vector3 initPositionHUD_Score = Vector3.zero;
	
	float Energy = 5;
	float EnergyMax = 5;
	float EnergyChangedTime;
	Vector3 initPositionHUD_Energy = Vector3.zero;
	
	int Lifes = 5;
	float ChangedLifesTime;
	Vector3 initPositionHUD_Lifes = Vector3.zero;
	
	Vector3 initPositionHUD_PauseMenu = Vector3.zero;

	// Use this for initialization
	public virtual void Start () {
		initPositionHUD_Coin = HUD_Coin.transform.localPosition;
		initPositionHUD_Score = HUD_Score.transform.localPosition;
		// The energy bar is moved through its parent, so the parent's position is stored and
		// restored.
		initPositionHUD_Energy = HUD_Energy.transform.parent.localPosition;
		initPositionHUD_Lifes = HUD_Lifes.transform.localPosition;
		initPositionHUD_PauseMenu = HUD_PauseMenu.transform.localPosition;
	}

	/// <summary>
	/// Returning false means elements appear only after recent changes; an override can return true
	/// to keep them all shown.
	/// </summary>
	public virtual bool IdleShowHud ()
	{
		return false;
	}

	public virtual void ActivateHUD (bool v)
	{
		HUD_Activated = v;
	}
	
	public virtual void PostStateUpdate ()
	{
		bool idleState = IdleShowHud();
		float t = Time.time;

		// Lerp by 0.1 closes a tenth of the remaining gap per call: coin text hidden 1.5 above
		// home sits 1.35 away after one call and about 0.52 after ten, so motion eases and its
		// speed depends on call rate.
		HUD_Coin.transform.localPosition = Vector3.Lerp(
			HUD_Coin.transform.localPosition,
			initPositionHUD_Coin + new Vector3(0, 
				HUD_Activated &&((t-PickedCoinTime<4f)||idleState)?0f:1.5f,
				0), 0.1f);
		
		HUD_Score.transform.localPosition =  Vector3.Lerp(
			HUD_Score.transform.localPosition,
			initPositionHUD_Score + new Vector3(0, 
				HUD_Activated &&((t-ScoredTime<4f)||idleState)?0f:1.5f,
				0), 0.1f);
		
		HUD_Lifes.transform.localPosition =  Vector3.Lerp(
			HUD_Lifes.transform.localPosition,
			initPositionHUD_Lifes +  new Vector3(0, 
				HUD_Activated &&((t-ChangedLifesTime<8f)||idleState)?0f:-1.5f,
				0), 0.1f);

		HUD_Energy.transform.parent.localPosition =  Vector3.Lerp(
			HUD_Energy.transform.parent.localPosition,
			initPositionHUD_Energy +  new Vector3(0, 
				HUD_Activated &&((t-EnergyChangedTime<8f)||idleState)?0f:-1f,
				0), 0.1f);
		
		HUD_PauseMenu.transform.localPosition =  Vector3.Lerp(
			HUD_PauseMenu.transform.localPosition,
			initPositionHUD_PauseMenu +  new Vector3(0, 
				HUD_Activated &&(idleState==true)?0f:-1.5f,
				0), 0.1f);
	}


}
