/*
 * Starts the Upsight SDK once with the Android credentials, records an app open, registers for
 * push notifications and requests launch content. It records another app open each time the app
 * resumes.
 */
using UnityEngine;

public class UpsightManager : Singleton<UpsightManager> 
{
	private bool initialized = false;

	public string androidAppToken = "YOUR_ANDROID_APP_TOKEN";
	public string androidAppSecret = "YOUR_ANDROID_APP_SECRET";
	public string gcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
	public string iosAppToken = "YOUR_IOS_APP_TOKEN";
	public string iosAppSecret = "YOUR_IOS_APP_SECRET";


	void Start () 
	{
	}

	public void Init()
	{
		// After the first call, the flag makes any later Init call do nothing.
		if(!initialized)
		{
			// Android Tokens
			Upsight.init(androidAppToken, androidAppSecret, gcmProjectNumber);

			Upsight.requestAppOpen();

			Upsight.registerForPushNotifications();
			
			Upsight.sendContentRequest("app_launch", false, true, null);

			initialized = true;
		}
	}

	void OnApplicationPause( bool pauseStatus )
	{
		if( !pauseStatus )
		{
			// Make sure to call requestAppOpen again when your application becomes active again.
			Upsight.requestAppOpen();
		}
	}
}
