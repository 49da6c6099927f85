/*
 * Draws an optional texture stretched over the whole screen, and provides ScaledRect, which maps a
 * rectangle laid out for a 480×320 screen onto the real screen size.
 */
using UnityEngine;

public class FullScreenImage:MonoBehaviour
{
	public Texture2D image;
	private static bool initRatioSize = false;
	
	private static float widthRatio=1; 
	private static float heightRatio=1;
		
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnGUI ()
	{
		if (image != null) {
			GUI.DrawTexture (ScaledRect (0, 0, 480, 320, false), image, ScaleMode.StretchToFill, true);
		}
	}
	
	public static Rect ScaledRect (float x0, float y0, float w, float h, bool keepRatioWidthHeight = true)
	{	
		// The ratios are static, so they are computed on the first call from any instance and
		// reused after that; a 960×640 screen gives 2 and 2.
		if (!initRatioSize) {
			initRatioSize = true;
			widthRatio = Screen.width / 480.0f;
			heightRatio = Screen.height / 320.0f;
		}
		
		// In this branch w and h both use heightRatio, which keeps the rectangle's shape. At
		// 1024×768 (ratios 2.13 and 2.4), a 100×50 rect becomes 240×120.
		if(keepRatioWidthHeight) {
			return new Rect (x0 * widthRatio, y0 * heightRatio, 
					w * heightRatio , h * heightRatio );
		}
		else {
		return new Rect (x0*widthRatio, y0*heightRatio, 
		                 w*widthRatio, h*heightRatio);
		}
	}
}
