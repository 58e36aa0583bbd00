public class SoundManager : UnityEngine.MonoBehaviour { }
