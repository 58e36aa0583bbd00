public class InGameCamera : UnityEngine.MonoBehaviour { }
