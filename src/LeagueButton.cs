public class LeagueButton : UnityEngine.MonoBehaviour { }
