public class TeamList : UnityEngine.MonoBehaviour { }
