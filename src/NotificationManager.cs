public class NotificationManager : UnityEngine.MonoBehaviour { }
