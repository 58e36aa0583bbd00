public class GatesDetailsList : UnityEngine.MonoBehaviour { }
