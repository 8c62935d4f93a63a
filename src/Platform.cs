/// <summary>
/// The flags of the build this is: which store it is for and which services it leaves out. This
/// build is the plain one: every service on, no store-specific rules, saves kept.
/// </summary>
public static class Platform
{
	public static bool noAds = false;
	public static bool noIAPshop = false;
	public static bool noRewardAds = false;
	public static bool amazonAppstore = false;
	public static bool amazonUnderground = false;
	public static bool testVersionWithoutSaves = false;
}
