public class StatisticsHelper : UnityEngine.MonoBehaviour { }
