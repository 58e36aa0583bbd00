public class Actionwheel : UnityEngine.MonoBehaviour { }
