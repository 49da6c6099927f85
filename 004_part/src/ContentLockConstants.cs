/// <summary>
/// Build switches for paid content. This build allows monetization (Google Play and the ad
/// buttons).
/// </summary>
public static class ContentLockConstants
{
	static bool _monetizationAllowed = true;

	public static bool MonetizationAllowed()
	{
		return _monetizationAllowed;
	}
}
