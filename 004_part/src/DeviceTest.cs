using UnityEngine;

public static class DeviceTest 
{

	public enum DeviceResolutionType
	{
		eResolutionUndefined	=   0,
		eResolutionOldIphone	=   1,
		eResolutionIphone		=   2,
		eResolutionIpad			=   3,
		eResolutionIpadHD		=   4,
		eResolutionIphone5		=	5
	};

	public enum QualityResolutionType
	{
		eQualityUndefined		=   0,
		eQualityHighDef			=   1,
		eQualityVeryHighDef		=   2,
		eQualityLowDef			=   3,
	};


	// ---------------------------------------------------------------
	// PlayHaven Desactivation delivery platform.  Some countries do not support PlayHaven SDK.
	static bool playHavenSupport= true;
	public static bool IsPlayHavenSupport()
	{
		return playHavenSupport;
	}


    public static DeviceTest.DeviceResolutionType mCachedResolutionType= DeviceResolutionType.eResolutionUndefined;
    public static DeviceTest.QualityResolutionType mQualityHDDevice= QualityResolutionType.eQualityUndefined;
   
    public static DeviceResolutionType GetDeviceResolutionType()
    {

		// The result is cached after the first successful match. Unmatched ratios stay Undefined
		// and are recomputed on each call.
		if(mCachedResolutionType != DeviceResolutionType.eResolutionUndefined)
		{
			return mCachedResolutionType ;
		}

		float screenRatio = ((float)Screen.width) / ((float)Screen.height);
		Debug.Log("Screen aspect ratio: " + Screen.width + " / " + Screen.height);
		// Exact float equality: 1024x768 gives exactly 4/3. A screen with a slightly different
		// ratio falls through to Undefined.
		if (screenRatio == (4.0f / 3.0f)) {
			// At a 4:3 ratio, widths over 1400, such as 2048, count as the HD tablet class.
			if (Screen.width > 1400)
				mCachedResolutionType = DeviceResolutionType.eResolutionIpadHD;
			else
				mCachedResolutionType = DeviceResolutionType.eResolutionIpad;
		} else
		if (screenRatio == 1.5f)
		{
			// At a 3:2 ratio, 960 wide is above 640 and 480 wide is the old class.
			if (Screen.width > 640)
				mCachedResolutionType = DeviceResolutionType.eResolutionIphone;
			else
				mCachedResolutionType = DeviceResolutionType.eResolutionOldIphone;
		}
		
		//do this by checking on ASPECT ratio, iPad is 4/3, iPhone is 3/2, and iPhone 5 is 16/9 (or 1.77777), HTC is 1.6
		else
		if (screenRatio == (1.775f) || screenRatio == (1.7777778f))
		{
			mCachedResolutionType = DeviceResolutionType.eResolutionIphone5;
		}

        return mCachedResolutionType;
    }

    public static void CheckQualityIfNeeded()
    {
        // Computed once. Later screen changes don't update the quality.
        if (mQualityHDDevice == QualityResolutionType.eQualityUndefined)
        {
            // for iPad, ios4 prior, width is 640, Height is 480, on iOS5, width 1024, height 768
            // for iPhone ios4 and prior, width = 320, height is 480, for iOS5 standard resolution width= 320, height =480. Full HD width=620, height = 960
            // for iPhone5, width= 750, height= 1334
            // for iPad 3 width= 2048, height = 2048		
			
			// for Android, let say XOOM has 1280 pixels default , minimum qualit HD. Nexus 1000pix. Some tablet 1024 pixels more defaut  2nd generation tablet, some less default.
	
            if (Screen.height >= 1280)
                mQualityHDDevice = QualityResolutionType.eQualityVeryHighDef;
            else
            if (Screen.height >= 656)
                mQualityHDDevice = QualityResolutionType.eQualityHighDef;
            else
                mQualityHDDevice = QualityResolutionType.eQualityLowDef;
        }
    }
    
    public static bool IsVeryHDDevice()
    {
        CheckQualityIfNeeded();
        return (mQualityHDDevice == QualityResolutionType.eQualityVeryHighDef); 
    }
    
    public static bool IsHDDevice()
    {
        CheckQualityIfNeeded();
        return (mQualityHDDevice == QualityResolutionType.eQualityHighDef); 
    }    
    
}
