/*
 * Shows a loading bar while Globals.SCENE_TO_LOAD, which defaults to "OutTour", loads
 * asynchronously. The interstitial flag is cleared on the very first load. When the flag is set
 * later, scene activation is held back and a fullscreen ad is fetched; the ad handlers then
 * unsubscribe themselves and release the scene.
 */
using UnityEngine;


public class LoadingController : MonoBehaviour
{
	public AsyncOperation LoadAsync;
	public UISprite LoadingBar;

	void Start()
	{
		if( Globals.SCENE_TO_LOAD == null )
		{
			Globals.SCENE_TO_LOAD = "OutTour";
		}

        Singleton<Controller>.Instance.Init();
        LoadingBar.fillAmount = 0.0f;
        LoadAsync = Application.LoadLevelAsync( Globals.SCENE_TO_LOAD );

		if( !Globals.FIRST_LOADING_DONE )
		{
			Globals.DISPLAY_INTERSTICIAL = false;
			Globals.FIRST_LOADING_DONE = true;
		}

		if( Globals.DISPLAY_INTERSTICIAL )
		{
			FlurryHelper.StartSession();
			Globals.DISPLAY_INTERSTICIAL = false;
			// The new scene cannot replace this one until an ad handler sets this back to true.
			LoadAsync.allowSceneActivation = false;
			FlurryAndroidManager.adNotAvailableForSpaceEvent += AdFailedOrDismissed;
			FlurryAndroidManager.onAdClosedEvent += AdFailedOrDismissed;
			FlurryAndroidManager.onApplicationExitEvent += AdFailedOrDismissed;
			FlurryAndroidManager.onRenderFailedEvent += AdFailedOrDismissed;
			FlurryAndroidManager.spaceDidFailToReceiveAdEvent += AdFailedOrDismissed;
			FlurryAndroidManager.onAdClickedEvent += AdFailedOrDismissed;

			FlurryAndroidManager.spaceDidReceiveAdEvent += AdAvailable;
			FlurryAndroid.fetchAdsForSpace( "END_ETAPE_INTERSTICIAL", FlurryAdPlacement.FULLSCREEN );
		}
	}

	void Update()
	{
		if( LoadAsync != null )
		{
			if( LoadAsync.isDone )
			{
				LoadingBar.fillAmount = 1.0f;
                
                if( !Globals.FIRST_LOADING_DONE )
                {
                    LoadAsync.allowSceneActivation = true;
                }
			}
			else
			{
				// Unity reports progress only up to 0.9 while activation is held, so dividing by
				// 0.9 fills the whole bar; a progress of 0.45 fills half.
				LoadingBar.fillAmount = LoadAsync.progress / 0.9f;
			}
		}
	}


	/// <summary>
	/// Every ad outcome except a received ad ends here, including a click. It detaches all the
	/// handlers, removes the ad and lets the scene activate.
	/// </summary>
	public void AdFailedOrDismissed( string space )
	{
		FlurryAndroidManager.spaceDidReceiveAdEvent -= AdAvailable;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= AdFailedOrDismissed;
		FlurryAndroidManager.onAdClosedEvent -= AdFailedOrDismissed;
		FlurryAndroidManager.onApplicationExitEvent -= AdFailedOrDismissed;
		FlurryAndroidManager.onRenderFailedEvent -= AdFailedOrDismissed;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= AdFailedOrDismissed;
		FlurryAndroidManager.onAdClickedEvent -= AdFailedOrDismissed;

		FlurryAndroid.removeAd( "END_ETAPE_INTERSTICIAL" );
		LoadAsync.allowSceneActivation = true;
	}

	public void AdAvailable( string space )
	{
		if( space == "END_ETAPE_INTERSTICIAL" )
		{
			FlurryAndroidManager.spaceDidReceiveAdEvent -= AdAvailable;
			// Only the receive handler is detached here, so closing the ad or a failure still
			// releases the scene.
			FlurryAndroid.displayAd( "END_ETAPE_INTERSTICIAL", FlurryAdPlacement.FULLSCREEN, 4000 );
		}
		else
		{
			FlurryAndroidManager.spaceDidReceiveAdEvent -= AdAvailable;
			FlurryAndroidManager.adNotAvailableForSpaceEvent -= AdFailedOrDismissed;
			FlurryAndroidManager.onAdClosedEvent -= AdFailedOrDismissed;
			FlurryAndroidManager.onApplicationExitEvent -= AdFailedOrDismissed;
			FlurryAndroidManager.onRenderFailedEvent -= AdFailedOrDismissed;
			FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= AdFailedOrDismissed;
			FlurryAndroidManager.onAdClickedEvent -= AdFailedOrDismissed;
			FlurryAndroid.removeAd( "END_ETAPE_INTERSTICIAL" );
			LoadAsync.allowSceneActivation = true;
		}
	}
}
