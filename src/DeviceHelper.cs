/*
 * Decides once per run whether to lower quality, caching the answer as -1 for unknown, 0 for no
 * and 1 for yes. The answer is yes only on Android when Screen.height is under 810.
 */
using UnityEngine;

public static class DeviceHelper
{
	static int _shouldOptimizePerformance = -1;
	
	public static bool ShouldOptimizePerformance()
	{
		if (_shouldOptimizePerformance == -1)
		{
			_shouldOptimizePerformance = 0;
			if (Application.platform == RuntimePlatform.Android)
			{
				var resolution = Screen.height; // height for Landscape
				_shouldOptimizePerformance = resolution < 810 ? 1 : 0;
			}
		}
		return _shouldOptimizePerformance == 1;
	}
}
