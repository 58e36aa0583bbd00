public class TeamContainer : UnityEngine.MonoBehaviour { }
