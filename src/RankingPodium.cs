public class RankingPodium : UnityEngine.MonoBehaviour { }
