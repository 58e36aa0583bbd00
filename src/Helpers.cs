public class Helpers : UnityEngine.MonoBehaviour { }
