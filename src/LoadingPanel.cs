public class LoadingPanel : UnityEngine.MonoBehaviour { }
