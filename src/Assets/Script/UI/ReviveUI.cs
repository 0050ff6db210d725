/*
 * Game-over popup that offers a revive for coins or for a rewarded ad, or a cancel that goes on to
 * the result screen. Show stores the score, coin price and ad flag, then sets the labels and
 * button states. CoinUpdate refreshes the balance and the coin button on each gold change while
 * the popup is enabled. A successful spend or a finished ad calls StageManager.Revive with false
 * or true, then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Game over popup.
/// </summary>
public class ReviveUI : PopupBase
{
    public StageManager manager;
    
    public Button ReviveCoin;
    public Button ReviveAds;

    public Text coinText;
    public Text adsText;

    public Text remainCoinText;

    private bool isADs;
    private int resultScore;
    private int revivePrice;

    public override void OnEnable()
    {
        base.OnEnable();
        GameManager.Instance.UpdateGoldCallback += CoinUpdate;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameManager.Instance.UpdateGoldCallback -= CoinUpdate;
    }

    public void Show(int score, int price, bool isReviveAds)
    {
        resultScore = score;
        revivePrice = price;
        isADs = isReviveAds;

        UpdateUI();
        Show();
    }
    
    //revive button UI
    private void UpdateUI()
    {
        if(coinText != null)
        {
            coinText.text = revivePrice.ToString();
        }

        if(adsText != null)
        {
            // isADs being true marks the ad revive as used up: the label reads Invalid and the ad
            // button is disabled.
            adsText.text = isADs ? "Invalid" : "Free";
        }

        if(ReviveAds != null)
        {
            ReviveAds.interactable = !isADs;
        }

        CoinUpdate(GameManager.Instance.GetCoin());
    }

    private void CoinUpdate(int coin)
    {
        if(remainCoinText != null)
        {
            remainCoinText.text = coin.ToString();
        }

        if (ReviveCoin != null)
        {
            // Affordability comes from GameManager.CheckCoin, not from a local comparison.
            ReviveCoin.interactable = GameManager.Instance.CheckCoin(revivePrice);
        }
    }

    //revive
    public void Revive()
    {
        if (GameManager.Instance.SpendCoin(revivePrice))
        {
            if (manager != null)
            {
                manager.Revive(false);
            }

            Hide();
        }
    }

    public void ShowReviveAds()
    {
        // Does nothing when the rewardedVideo placement is not ready; the popup stays open.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (manager != null)
                {
                    manager.Revive(true);
                }

                Hide();

                break;
            // A skipped or failed ad only logs, and the popup stays open so another option can be
            // chosen.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    //show result
    public void Cancel()
    {
        if(manager != null)
        {
            // Passes the stored score to the result screen before closing; the back key does the
            // same.
            manager.ShowResultUI(resultScore);
        }

        Hide();
    }

    public override void Backkey()
    {
        Cancel();
    }
}
