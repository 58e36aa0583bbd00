public class GroupManager : UnityEngine.MonoBehaviour { }
