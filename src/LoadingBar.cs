public class LoadingBar : UnityEngine.MonoBehaviour { }
