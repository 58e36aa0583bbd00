// Stand-in for the tk2d 2D-toolkit plug-in: sprites that keep the sprite name, colour, anchor and size set
// on them, an animator that keeps its frame, and sprite collections loaded through Resources.
using UnityEngine;

public class tk2dSpriteCollectionData : Object { }

public static class tk2dSystem
{
    public static string CurrentPlatform = "1x";

    /// <summary>Loads the named asset from Resources/tk2d (a placeholder file stands in for the art).</summary>
    public static T LoadResourceByName<T>(string name) where T : Object
    {
        return (T)Resources.Load("tk2d/" + name, typeof(T));
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    public Color color = Color.white;
    public Anchor anchor = Anchor.MiddleCenter;
    public Vector3 scale = Vector3.one;
    public string spriteName;

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        spriteName = name;
    }

    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public int CurrentFrame;

    public void Play() { }
    public void Pause() { }
    public void Resume() { }
    public void SetFrame(int frame) { CurrentFrame = frame; }
}
