public class FacebookManager : UnityEngine.MonoBehaviour { }
