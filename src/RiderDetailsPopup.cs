public class RiderDetailsPopup : UnityEngine.MonoBehaviour { }
