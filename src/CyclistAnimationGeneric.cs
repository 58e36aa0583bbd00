/*
 * Plays a named animation on an LWF object once its lwf is loaded, and keeps the frame rate it
 * sets. A call made before loading clears the setup flag, so Update replays the current animation
 * with the stored frame rate once lwf exists.
 */
using UnityEngine;

public class CyclistAnimationGeneric : LWFObject
{
    bool setup = false;

    protected string currentAnimation = "common_biker";

    int frameRate = 30;

    public CyclistAnimationGeneric()
    {

    }

    public virtual void Start()
    {

    }

    public override void Update()
    {
        base.Update();

        // Runs at most once per load: setup blocks repeats until a call made with no lwf clears it
        // again.
        if(!setup && lwf != null && currentAnimation != null && currentAnimation != string.Empty)
        {
            setup = true;
            PlayCyclistAnimation(currentAnimation);
        }
    }

    public void PlayCyclistAnimation(string name)
    {
        currentAnimation = name;

        if (lwf != null)
        {
            lwf.rootMovie.GotoAndPlay(currentAnimation);
            lwf.SetFrameRate(frameRate);
        }
        else
        {
            setup = false;
        }
    }

    /// <summary>
    /// Reads the rate straight from lwf, so lwf must already be loaded.
    /// </summary>
    public int GetFrameRate()
    {
        return lwf.frameRate;
    }

    public void SetFrameRate(int value)
    {
        frameRate = value;

        if (lwf != null)
        {
            lwf.SetFrameRate(frameRate);
        }
        else
        {
            setup = false;
        }
    }
}
