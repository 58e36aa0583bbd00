// Stand-in for the LWF animation plug-in: LWFObject loads an animation's data through Resources and keeps
// the playing label and frame rate; it draws nothing.
using UnityEngine;

namespace LWF
{
    public class Movie
    {
        public string currentLabel;
        public void GotoAndPlay(string label) { currentLabel = label; }
    }

    public class LWF
    {
        public readonly Movie rootMovie = new Movie();
        public int frameRate = 30;
        public void SetFrameRate(int rate) { frameRate = rate; }
    }
}

public class LWFObject : MonoBehaviour
{
    public LWF.LWF lwf;
    public bool shouldUpdate = true;

    /// <summary>Loads the animation data at path; lwf stays null when there is none.</summary>
    public bool Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate, int renderQueueOffset,
        Camera camera, bool autoUpdate, object lwfLoadCallback, object lwfDestroyCallback, object lwfDataCallback,
        object textureLoader, object textureUnloader, object lwfDataLoader)
    {
        if (Resources.Load(path) == null) return false;
        lwf = new LWF.LWF();
        return true;
    }

    public virtual void Update() { }
}
