public class HelpController : UnityEngine.MonoBehaviour { }
