/*
 * Joins app name, version and promo tag with "|", e.g. "App|1.2|X"; one overload reads those three
 * values from AppInformation.
 */
namespace AlbeLix.Helper
{
	public class UserAgentHelper
	{
		public const string XUserAgentHeader = "x-abs-useragent";
		public static string CreateUserAgentHeaderValue(Models.AppInformation appInformation)
		{
			return CreateUserAgentHeaderValue(appInformation.AppName, appInformation.VersionString, appInformation.PromoTag);
		}

		public static string CreateUserAgentHeaderValue(string appName, string version, string promoTag)
		{
			return appName + "|" + version + "|" + promoTag;
		}
	}
}
