public class TutorialHelper : UnityEngine.MonoBehaviour { }
