// Stand-in for Prime31's Utils.logObject (an object written to the log as JSON) and Flurry's FlurrySessionManager component.
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(obj, new Newtonsoft.Json.JsonSerializerSettings { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore }));
		}
	}

	// Flurry's session component: keeps which screen edge its banners use.
	public class FlurrySessionManager : MonoBehaviour
	{
		public bool bottomBanners;

		public void useBottomBanners(bool useBottom)
		{
			bottomBanners = useBottom;
		}
	}
}
