/*
 * Flies a reward amount as a stream of coin sprites from a source widget to a fixed coin icon,
 * crediting the player's money as each coin lands. PlayAnim makes anchor-free clones of both ends
 * and starts PlayCoinAnim, which splits the amount into coins and tweens each one with iTween. On
 * each tween's completion MoveUp or MoveDown adds that coin's value and toggles the ending clone.
 */
using System.Collections;
using UnityEngine;

public class CoinAnimation : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; with several instances the last one awakened is kept.
    /// </summary>
    public static CoinAnimation Instance;

    public GameObject endingCoin;
    private GameObject endingCoinClone;
    private GameObject startingCoinClone;

    private int mainCoinAmount;
    /// <summary>
    /// Amount not yet launched; it counts down as coins leave and is shown on the starting label.
    /// </summary>
    private int collectedCoins;
    private int moneyFactor = 50;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A new call resets collectedCoins and the clone fields, which an animation already running
    /// also reads.
    /// </summary>
    public void PlayAnim(Transform startingCoin, UILabel startingText, int coinAmount)
    {
        collectedCoins = coinAmount;
        mainCoinAmount = Singleton<GameDataManager>.Instance.Player.Money;

        startingCoinClone = Instantiate(startingCoin.gameObject) as GameObject;
        startingCoinClone.transform.parent = this.transform;
        startingCoinClone.transform.position = startingCoin.position;
        startingCoinClone.transform.localScale = startingCoin.localScale;
        startingCoinClone.SetActive(false);
        // Clearing anchors lets the clones keep the copied positions instead of following the
        // originals' anchor targets.
        RemoveAnchors(startingCoinClone.GetComponent<UIWidget>());

        endingCoinClone = Instantiate(endingCoin.gameObject) as GameObject;
        endingCoinClone.transform.parent = this.transform;
        endingCoinClone.transform.position = endingCoin.transform.position;
        endingCoinClone.transform.localScale = endingCoin.transform.localScale;
        endingCoinClone.transform.Translate(0, 0.1f, 0);
        RemoveAnchors(endingCoinClone.GetComponent<UIWidget>());
        endingCoinClone.SetActive(false);

        Coroutiner.StartCoroutine(PlayCoinAnim(startingCoinClone.transform, startingText, endingCoinClone.transform, coinAmount));
    }

    private IEnumerator PlayCoinAnim(Transform startingCoin, UILabel startingText, Transform endingCoin, int coinAmount)
    {
        // Coin value rises by 50 per full 500: 1250 gives (2 + 1) * 50 = 150 and 1250 / 150 = 8
        // coins, seven worth 150 and the last worth 200.
        moneyFactor = (coinAmount / 500 + 1) * 50;
        coinAmount = Mathf.Max(1, coinAmount / moneyFactor);
        
        for (int i = 0; i < coinAmount; i++)
        {
            // The last coin carries whatever is left, so rounding never loses money. An amount
            // below the factor flies as one coin.
            if (i == coinAmount - 1)
                moneyFactor = collectedCoins;

            GameObject go = Instantiate(startingCoin.gameObject) as GameObject;
            // The coin's value is carried in its name and parsed back in MoveUp or MoveDown.
            go.name = moneyFactor.ToString();
            go.transform.parent = this.transform;
            go.transform.localScale = startingCoin.localScale;
            go.transform.position = startingCoin.position;
            go.SetActive(true);

            collectedCoins -= moneyFactor;

            Hashtable config = new Hashtable();
            config["position"] = endingCoin.position;
            config["ignoretimescale"] = false;
            config["time"] = 0.6f;
            config["easetype"] = iTween.EaseType.linear;
            // Coins with even index show the ending icon on arrival and odd ones hide it, so it
            // blinks as coins land.
            config["oncomplete"] = (i % 2 == 0) ? "MoveUp" : "MoveDown";
            config["oncompleteparams"] = go;
            config["oncompletetarget"] = base.gameObject;

            iTween.MoveTo(go, config);
            startingText.text = collectedCoins.ToString();

            // Launches spread over about 0.4 seconds, whatever the number of coins.
            yield return new WaitForSeconds(0.4f / coinAmount);
        }

        // Matches the 0.6 second tween time so the last coins land before the ending clone is
        // destroyed; MoveUp and MoveDown credit money only while that clone still exists.
        yield return new WaitForSeconds(0.6f);
        Destroy(endingCoin.gameObject);
        Destroy(startingCoin.gameObject);
    }

    private void MoveUp(GameObject go)
    {
        if (endingCoinClone != null)
        {
            endingCoinClone.SetActive(true);
            Singleton<GameDataManager>.Instance.Player.Money += int.Parse(go.name);
        }
        Destroy(go);
    }

    private void MoveDown(GameObject go)
    {
        if (endingCoinClone != null)
        {
            endingCoinClone.SetActive(false);
            Singleton<GameDataManager>.Instance.Player.Money += int.Parse(go.name);
        }
        Destroy(go);
    }

    private void RemoveAnchors(UIWidget widget)
    {
        widget.rightAnchor.target = null;
        widget.bottomAnchor.target = null;
        widget.topAnchor.target = null;
        widget.leftAnchor.target = null;
    }
}
