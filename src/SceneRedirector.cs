/*
 * Changes scenes in two hops. LoadScene stores the target in a static field, frees memory and
 * loads Blank, where a SceneRedirector's Start loads the stored scene.
 */
using System;
using UnityEngine;

public class SceneRedirector : MonoBehaviour
{
	private static string SceneToLoad;

	private void Start()
	{
		Application.LoadLevel(SceneRedirector.SceneToLoad);
	}

	public static void LoadScene(string sceneName)
	{
		SceneRedirector.SceneToLoad = sceneName;
		GC.Collect();
		GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel("Blank");
	}

	public static void LoadSceneDelayed(float seconds, string sceneName)
	{
		Helper.Instance.Delay(seconds, delegate
		{
			SceneRedirector.LoadScene(sceneName);
		});
	}
}
