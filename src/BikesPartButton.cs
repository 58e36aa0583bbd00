public class BikesPartButton : UnityEngine.MonoBehaviour { }
