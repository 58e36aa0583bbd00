/*
 * Animates a coin reward from above the rider who earned it to a fixed spot at (170, 151), then
 * pulses and fades a glowing coin. Setup starts the move. Update counts down one timer per phase,
 * each matching its tween's length, and each finished phase starts the next: move, scale up, scale
 * down, fade, then park off screen. GameplayUI is told the coin count when the move ends.
 */
using UnityEngine;

public class InstantReward : MonoBehaviour
{
    public UILabel coinsNumberLabel;
    public UISprite coinsSprite;
    public UISprite coinsSpriteWithGlow;
    
    private int coinsNumber;
    

    public void Setup(Cyclist cyclistGainingCoins, int gainedCoins, Transform parent, Transform coinsParent)
    {
        gameObject.transform.parent = parent;
        // The horizontal offset is 76.8 units per world unit between the rider and the camera: a
        // rider 2 units ahead sits 153.6 to the right of the coin sprite.
        gameObject.transform.localPosition = GameplayUI.Instance.CoinSprite.transform.localPosition + new Vector3((cyclistGainingCoins.Position.x - GameplayController.Instance.GameCamera.Position.x) * 76.8f, 0, 0);
        
        // The object is reparented after placement; Unity keeps the world position when parent is
        // set this way.
        gameObject.transform.parent = coinsParent;
        gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        
        coinsSprite.alpha = 1;
        coinsNumberLabel.gameObject.SetActive(true);
        coinsNumberLabel.text = "+" + gainedCoins.ToString();
        coinsNumber = gainedCoins;
        

        var tween = TweenPosition.Begin(gameObject, 1.5f, new Vector3(170, 151, 0));
        tween.method = UITweener.Method.EaseIn;
        translateTimer = 1.5f;
    }

    float translateTimer;
    float scaleUpTimer;
    float scaleDownTimer;
    float fadeTimer;

    void Update()
    {
        if (translateTimer > 0)
        {
            translateTimer -= Time.deltaTime;
            if (translateTimer <= 0)
            {
               OnTranslateFinish();
            }
        }
        if (scaleUpTimer > 0)
        {
            scaleUpTimer -= Time.deltaTime;
            if (scaleUpTimer <= 0)
            {
                OnScaleUpFinish();
            }
        }
        if (scaleDownTimer > 0)
        {
            scaleDownTimer -= Time.deltaTime;
            if (scaleDownTimer <= 0)
            {
                OnScaleDownFinish();
            }
        }
        if (fadeTimer > 0)
        {
            fadeTimer -= Time.deltaTime;
            if (fadeTimer <= 0)
            {
                OnFadeFinish();
            }
        }
    }

    void OnTranslateFinish()
    {
        GameplayUI.Instance.InstantRewardAnimationFinished(coinsNumber);
        coinsNumberLabel.gameObject.SetActive(false);
        
        coinsSpriteWithGlow.alpha = 1;
        coinsSprite.alpha = 0;

        coinsSpriteWithGlow.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        TweenScale.Begin(coinsSpriteWithGlow.gameObject, .15f, new Vector3(2f, 2f, 1));
        scaleUpTimer = 0.15f;
    }

    void OnScaleUpFinish()
    {
        TweenScale.Begin(coinsSpriteWithGlow.gameObject, .15f, new Vector3(1.2f, 1.2f, 1));
        scaleDownTimer = 0.15f;
    }

    void OnScaleDownFinish()
    {
        TweenAlpha.Begin(coinsSpriteWithGlow.gameObject, 0.3f, 0f);
        fadeTimer = 0.3f;
    }

    void OnFadeFinish()
    {
        coinsSprite.alpha = 1f;
        // The object is moved far out of view rather than destroyed, and the plain coin sprite is
        // reset to visible.
        gameObject.transform.localPosition = new Vector3(20000, 20000, 0);
    }
}
