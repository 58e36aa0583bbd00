/*
 * Converts between pixel measures and scene units, where 1536 pixels map to 20 scene units, and
 * picks a lane for a cyclist to move into. Pixel coordinates become scene coordinates by
 * subtracting from Globals.SCREEN_TOP_POS, so pixel y grows downward while scene y grows upward.
 * GetFreeTrackLane reads the cyclist's lane arrays and hands them to ChooseLane. ChooseLane tries
 * nearby lanes in a fixed order of preference and returns -1 when none fits.
 */
using UnityEngine;

public static class MapHelpers
{
    /// <summary>
    /// Static initializers run in textual order and call the converter: 256 pixels give 256 / 1536
    /// * 20 ≈ 3.33 scene units, and the 1024 pixels below give ≈ 13.33.
    /// </summary>
    public static float RoadElementWidthInSceneValues = PixelValueToSceneValue(256f);
    public static float RoadElementHeightInSceneValues = PixelValueToSceneValue(1024f);

    public static float PixelCoordToSceneCoord(float pixelCoord)
    {
        // Example: pixel coordinate 768 lands 10 scene units below SCREEN_TOP_POS.
        return Globals.SCREEN_TOP_POS - pixelCoord / 1536f * 20f;
    }

    public static float PixelValueToSceneValue(float pixelValue)
    {
        return pixelValue / 1536f * 20f;
    }

    public static float SceneValueToPixelValue(float sceneValue)
    {
        // Inverse of PixelValueToSceneValue, so 20 scene units give back 1536 pixels.
        return sceneValue * 1536f / 20f;
    }

    public static float GetCameraViewInSceneValue()
    {
        // The float cast keeps the division from truncating to an integer; a 1920x1080 screen
        // gives about 1.778 * 20 ≈ 35.56.
        return (float)Screen.width / Screen.height * 20f;
    }

    public static Vector2 GetFreeTrackLane(Cyclist cyclist)
    {
        int laneIdx = ChooseLane(cyclist.RoadLane, cyclist.BlockedRoadLanes);
        // x holds the chosen lane, or -1 when ChooseLane finds none; y is read at the cyclist's
        // current lane, not at the chosen one.
        return new Vector2(laneIdx, cyclist.NotMovableOntoRoadLanes[cyclist.RoadLane]);
    }

    static int ChooseLane(int currentLane, int[] blockedLanes)
    {
        int choosenLane = -1;
        // Lanes two apart are full steps and adjacent lanes are half steps. A half-step lane
        // qualifies only when its count is below the current lane's count minus one. With a
        // current count of 3, half-step lanes holding 0 or 1 pass. With a current count of 0 or 1
        // the tolerance is 0, so a half step then needs a negative count.
        int halfStepTolerance = (blockedLanes[currentLane] >= 1) ? blockedLanes[currentLane] - 1 : 0;
        // Lane 8 prefers staying put, then a full step up, then a full step down. Each full step
        // also needs the lane passed over to be clear. The half steps come last.
        if (currentLane == 8)
        {
            int curLane = currentLane;
            int curLanePlusStep = currentLane + 2;
            int curLaneMinusStep = currentLane - 2;
            int curLanePlusHalfStep = currentLane + 1;
            int curLaneMinusHalfStep = currentLane - 1;
            if (blockedLanes[curLane] == 0)
            {
                choosenLane = curLane;
            }
            else if (blockedLanes[curLanePlusStep] == 0 && blockedLanes[curLanePlusHalfStep] == 0)
            {
                choosenLane = curLanePlusStep;
            }
            else if (blockedLanes[curLaneMinusStep] == 0 && blockedLanes[curLaneMinusHalfStep] == 0)
            {
                choosenLane = curLaneMinusStep;
            }
            else if (blockedLanes[curLanePlusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLanePlusHalfStep;
            }
            else if (blockedLanes[curLaneMinusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLaneMinusHalfStep;
            }
        }
        else if (currentLane == 15)
        {
            // At lane 15, and likewise at lane 0, only inward moves exist. Moving two lanes inward
            // is tried before the half step, and both before staying.
            int curLaneMinusStep = currentLane - 2;
            int curLaneMinusHalfStep = currentLane - 1;
            int curLane = currentLane;
            if (blockedLanes[curLaneMinusStep] == 0 && blockedLanes[curLaneMinusHalfStep] == 0)
            {
                choosenLane = curLaneMinusStep;
            }
            else if (blockedLanes[curLaneMinusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLaneMinusHalfStep;
            }
            else if (blockedLanes[curLane] == 0)
            {
                choosenLane = curLane;
            }
        }
        else if (currentLane == 0)
        {
            int curLanePlusStep = currentLane + 2;
            int curLanePlusHalfStep = currentLane + 1;
            int curLane = currentLane;
            if (blockedLanes[curLanePlusStep] == 0 && blockedLanes[curLanePlusHalfStep] == 0)
            {
                choosenLane = curLanePlusStep;
            }
            else if (blockedLanes[curLanePlusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLanePlusHalfStep;
            }
            else if (blockedLanes[curLane] == 0)
            {
                choosenLane = curLane;
            }
        }
        else
        {
            // Away from lanes 0, 8 and 15, Plus means toward lane 8 and Minus means away from it,
            // each clamped to 0..15; from lane 1 the minus step clamps to 0.
            int curLanePlusStep = Mathf.Max(0, Mathf.Min(currentLane < 8 ? currentLane + 2: currentLane - 2, 15));
            // A full step from 7 or 9 would land on the mirrored lane across the centre (7 + 9 ==
            // 16), so it is replaced by 8.
            curLanePlusStep = curLanePlusStep + currentLane == 16 ? 8 : curLanePlusStep;
            int curLane = Mathf.Max(0, Mathf.Min(currentLane, 15));
            int curLaneMinusStep = Mathf.Max(0, Mathf.Min(currentLane < 8 ? currentLane - 2 : currentLane + 2, 15));
            int curLanePlusHalfStep = Mathf.Max(0, Mathf.Min(currentLane < 8 ? currentLane + 1 : currentLane - 1, 15));
            int curLaneMinusHalfStep = Mathf.Max(0, Mathf.Min(currentLane < 8 ? currentLane - 1 : currentLane + 1, 15));
            // Odd lanes other than 7 and 9 first try a half step, toward 8 and then away, which
            // puts them on an even lane; lane 5 tries 6 and then 4. After that the order is full
            // step toward 8, stay, full step away, then the half steps.
            if (currentLane%2 > 0 && currentLane+1 != 8 && currentLane-1 != 8 && blockedLanes[curLanePlusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLanePlusHalfStep;
            }
            else if (currentLane%2 > 0 && currentLane+1 != 8 && currentLane-1 != 8 && blockedLanes[curLaneMinusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLaneMinusHalfStep;
            }
            else if (blockedLanes[curLanePlusStep] == 0 && blockedLanes[curLanePlusHalfStep] == 0)
            {
                choosenLane = curLanePlusStep;
            }
            else if (blockedLanes[curLane] == 0)
            {
                choosenLane = curLane;
            }
            else if (blockedLanes[curLaneMinusStep] == 0 && blockedLanes[curLaneMinusHalfStep] == 0)
            {
                choosenLane = curLaneMinusStep;
            }
            else if (blockedLanes[curLanePlusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLanePlusHalfStep;
            }
            else if (blockedLanes[curLaneMinusHalfStep] < halfStepTolerance)
            {
                choosenLane = curLaneMinusHalfStep;
            }
        }
        // Stays -1 when every candidate is blocked.
        return choosenLane;
    }
}
