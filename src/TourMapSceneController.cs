/*
 * Shows a loading screen while the Gameplay scene loads additively, then keeps the game almost
 * paused until the loading panel's button is activated. Update steps through a state machine in
 * which each phase fills a third of the progress bar: the async load, GameplayController's own
 * starting progress, then half a second of real time. ActivateScene restores normal time, removes
 * the banner and this object, and starts the game.
 */
using System;
using UnityEngine;

public class TourMapSceneController : MonoBehaviour
{
	public static TourMapSceneController Instance;

	public UIRoot UIRoot;

	public LoadingPanel LoadingPanel;

	private TourMapSceneState state;

	public AsyncOperation LoadAsync;

	private float totalTimeWaitingFrames;

	private float lastTimeChecked;

	private float TIME_WAITING_FRAMES = 0.5f;

	private void Start()
	{
		TourMapSceneController.Instance = this;
		Singleton<Controller>.Instance.Init();
		FlurryAndroid.displayAd("LOADING_BANNER", FlurryAdPlacement.BOTTOM_CENTER, 5000L);
		this.state = TourMapSceneState.STARTING;
	}

	private void OnDestroy()
	{
		TourMapSceneController.Instance = null;
	}

	private void Update()
	{
		if (this.state == TourMapSceneState.STARTING)
		{
			this.state = TourMapSceneState.LOADING;
			this.LoadAsync = Application.LoadLevelAdditiveAsync("Gameplay");
		}
		else if (this.state == TourMapSceneState.LOADING)
		{
			if (this.LoadAsync.isDone)
			{
				this.state = TourMapSceneState.LOADED;
				this.LoadingPanel.UpdateProgressValue(0.33f);
			}
			else
			{
				// Async progress fills only the first third; for example, 0.6 gives 0.2.
				this.LoadingPanel.UpdateProgressValue(this.LoadAsync.progress / 3f);
			}
		}
		else if (this.state == TourMapSceneState.LOADED)
		{
			float startingProgress = GameplayController.Instance.GetStartingProgress();
			if (startingProgress == 1f)
			{
				// The wait is timed with realtimeSinceStartup, which Time.timeScale does not
				// affect, so slowing the game does not stretch the half-second wait.
				Time.timeScale = 0.1f;
				this.lastTimeChecked = Time.realtimeSinceStartup;
				this.state = TourMapSceneState.WAITING_FOR_FRAMES;
				this.LoadingPanel.UpdateProgressValue(0.66f);
			}
			else
			{
				this.LoadingPanel.UpdateProgressValue(0.33f + startingProgress / 3f);
			}
		}
		else if (this.state == TourMapSceneState.WAITING_FOR_FRAMES)
		{
			float elapsed = Time.realtimeSinceStartup - this.lastTimeChecked;
			this.totalTimeWaitingFrames += elapsed;
			this.lastTimeChecked += elapsed;
			if (this.totalTimeWaitingFrames >= this.TIME_WAITING_FRAMES)
			{
				Time.timeScale = 0.0001f;
				this.state = TourMapSceneState.WAITING_FOR_PLAYER;
				this.LoadingPanel.UpdateProgressValue(1f);
				this.LoadingPanel.ActivateButton();
			}
			else
			{
				// The last third grows with real time waited: after 0.25 s, 0.66 + 0.25 / 0.5 / 3
				// is about 0.827.
				this.LoadingPanel.UpdateProgressValue(0.66f + this.totalTimeWaitingFrames / this.TIME_WAITING_FRAMES / 3f);
			}
		}
	}

	public void ActivateScene()
	{
		Time.timeScale = 1f;
		Singleton<SoundManager>.Instance.PlaySound("VALID", false);
		this.LoadingPanel.gameObject.SetActive(false);
		base.gameObject.SetActive(false);
		FlurryAndroid.removeAd("LOADING_BANNER");
		UnityEngine.Object.Destroy(base.gameObject);
		GameplayController.Instance.StartGame();
	}
}
