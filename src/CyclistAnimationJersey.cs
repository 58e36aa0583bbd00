/*
 * Loads the jersey layer of the biker LWF animation when it starts. Playback and frame rate are
 * handled by CyclistAnimationGeneric.
 */
using UnityEngine;

public class CyclistAnimationJersey : CyclistAnimationGeneric
{

    public CyclistAnimationJersey()
    {

    }

    public override void Start()
    {
        base.Start();

        Load("LWF/TdF_Biker_All_jersey",
            "LWF/",
            string.Empty,
            0f,
            1f,
            0,
            null,
            true,
            null,
            null,
            null,
            null,
            null,
            null);

    }
}
