/*
 * Adjusts this object's transform when DeviceTest classifies the screen as the iPhone 5 type:
 * Awake sets the local scale and adds the position offset once, and Update reapplies only the
 * scale each frame while ForceUpdateScale is on.
 */
using UnityEngine;

using DeviceResolutionType = DeviceTest.DeviceResolutionType;

public class AdaptScreenIOS5ScreenSize : MonoBehaviour {


	public Vector3		ios5_ScaleValue = Vector3.one;
	public Vector3		ios5_PositionOffset = Vector3.zero;
	public bool			ForceUpdateScale;

	private Transform cachedTransform;


	void Awake()
	{
		cachedTransform = transform;
		if (DeviceTest.GetDeviceResolutionType() == DeviceResolutionType.eResolutionIphone5)
		{
			cachedTransform.localScale = ios5_ScaleValue;
			cachedTransform.localPosition +=  ios5_PositionOffset;
		}
	}

	void Update()
	{
		if(!ForceUpdateScale)
		{
			return;
		}
		if (DeviceTest.GetDeviceResolutionType() == DeviceResolutionType.eResolutionIphone5)
		{
			cachedTransform.localScale = ios5_ScaleValue;
		}
	}
}
