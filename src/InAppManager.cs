public class InAppManager : UnityEngine.MonoBehaviour { }
