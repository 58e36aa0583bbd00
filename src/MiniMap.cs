public class MiniMap : UnityEngine.MonoBehaviour { }
