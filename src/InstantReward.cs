using UnityEngine;

/// <summary>
/// Coin pickup animation: fly to the coin counter, pulse, fade, then park off screen.
/// </summary>
public class InstantReward : MonoBehaviour
{
    public UILabel coinsNumberLabel;
    public UISprite coinsSprite;
    public UISprite coinsSpriteWithGlow;
    
    private int coinsNumber;
    

    public void Setup(Cyclist cyclistGainingCoins, int gainedCoins, Transform parent, Transform coinsParent)
    {
        gameObject.transform.parent = parent;
        // Starts at the coin counter shifted by the rider's x distance from the camera, at 76.8 UI
        // units per world unit.
        gameObject.transform.localPosition = GameplayUI.Instance.CoinSprite.transform.localPosition + new Vector3((cyclistGainingCoins.Position.x - GameplayController.Instance.GameCamera.Position.x) * 76.8f, 0, 0);
        
        gameObject.transform.parent = coinsParent;
        gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        
        coinsSprite.alpha = 1;
        coinsNumberLabel.gameObject.SetActive(true);
        coinsNumberLabel.text = "+" + gainedCoins.ToString();
        coinsNumber = gainedCoins;
        

        var tween = TweenPosition.Begin(gameObject, 1.5f, new Vector3(170, 151, 0));
        tween.method = UITweener.Method.EaseIn;
        // Each timer matches its tween's duration and starts the next stage when it runs out, so
        // durations must change in pairs.
        timer1 = 1.5f;
    }

    float timer1;
    float timer2;
    float timer3;
    float timer4;
    float timer5;

    void Update()
    {
        if (timer1 > 0)
        {
            timer1 -= Time.deltaTime;
            if (timer1 <= 0)
            {
               OnTranslateFinish();
            }
        }
        if (timer2 > 0)
        {
            timer2 -= Time.deltaTime;
            if (timer2 <= 0)
            {
                OnScaleUpFinish();
            }
        }
        if (timer3 > 0)
        {
            timer3 -= Time.deltaTime;
            if (timer3 <= 0)
            {
                OnScaleDownFinish();
            }
        }
        if (timer4 > 0)
        {
            timer4 -= Time.deltaTime;
            if (timer4 <= 0)
            {
                OnFadeFinish();
            }
        }
    }

    void OnTranslateFinish()
    {
        // The counter is told about the coins when the flight ends, not at pickup.
        GameplayUI.Instance.InstantRewardAnimationFinished(coinsNumber);
        coinsNumberLabel.gameObject.SetActive(false);
        
        coinsSpriteWithGlow.alpha = 1;
        coinsSprite.alpha = 0;

        coinsSpriteWithGlow.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        var tweenToScaleUp = TweenScale.Begin(coinsSpriteWithGlow.gameObject, .15f, new Vector3(2f, 2f, 1));
        timer2 = 0.15f;
    }

    void OnScaleUpFinish()
    {
        var tweenToScaleDown = TweenScale.Begin(coinsSpriteWithGlow.gameObject, .15f, new Vector3(1.2f, 1.2f, 1));
        timer3 = 0.15f;
    }

    void OnScaleDownFinish()
    {
        var tween = TweenAlpha.Begin(coinsSpriteWithGlow.gameObject, 0.3f, 0f);
        timer4 = 0.3f;
    }

    void OnFadeFinish()
    {
        coinsSprite.alpha = 1f;
        // Parked far off screen instead of destroyed; Setup resets position and visuals for reuse.
        gameObject.transform.localPosition = new Vector3(20000, 20000, 0);
    }
}
