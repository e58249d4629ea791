/*
 * Shared static settings: store and support addresses, link templates with a {0} placeholder for
 * string.Format, timing values, a social login permission list and the platform name.
 */
using System.Collections.Generic;

public class AppConstants
{
	public static string PLAY_STORE_LINK = "https://play.google.com/store/apps/details?id=";

	public static string PRIVACY_POLICY_LINK = "https://www.brivirio.ru/downloads/privacy_policy{0}.html";

	public static string TERMS_LINK = "https://www.brivirio.ru/downloads/terms_of_service{0}.html";

	public static string PRIVACY_POLICY_LINK_2 = "http://www.brivirio.ru/{0}/privacy";

	public static string TERMS_LINK_2 = "http://www.brivirio.ru/{0}/terms";

    public static string BUNDLE_ID = "com.ixtatia.cafe";

    public static string SUPPORT_EMAIL = "support_cafe@ixtatia.com";

    public static string STORE_PREFFIX = "market://details?id=";

    public static string INSTALL_TIME = "appInstallTime";

    /// <summary>
    /// This and MIN_SYNC_TIME both hold 30 but are separate fields, so changing one leaves the
    /// other as it is.
    /// </summary>
    public static int TIME__MINIMUM_TO_SYNC_PROGRESS = 30;

    public static int TIME__POLLING_RESOURSES_FREQUENCY = 600;

    public static int MIN_SYNC_TIME = 30;

    /// <summary>
    /// One shared mutable list, so any change to it is seen by every reader.
    /// </summary>
    public static List<string> FB_USER_PERMITIONS = new List<string>()
    {
        "public_profile",
        "email",
        "user_friends"
    };

    public static string PLATFORM = "android";
}
