public class GlowAnimation : UnityEngine.MonoBehaviour { }
