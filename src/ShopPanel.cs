public class ShopPanel : UnityEngine.MonoBehaviour { }
