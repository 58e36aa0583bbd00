public class Map : UnityEngine.MonoBehaviour { }
