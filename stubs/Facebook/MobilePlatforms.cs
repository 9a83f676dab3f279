// Stand-in for the Facebook SDK's platform namespaces (Facebook.Unity.Mobile.Android / .IOS), which the game names in usings only.
namespace Facebook.Unity.Mobile.Android
{
	public static class AndroidFacebook { }
}

namespace Facebook.Unity.Mobile.IOS
{
	public static class IOSFacebook { }
}
