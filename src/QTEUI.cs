public class QTEUI : UnityEngine.MonoBehaviour { }
