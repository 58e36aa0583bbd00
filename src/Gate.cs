public class Gate : UnityEngine.MonoBehaviour { }
