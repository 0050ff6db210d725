/*
 * In-game shop popup that sells three items for coins. Showing it writes the prices; CoinUpdate
 * then shows the balance and enables only the buttons the player can afford. CoinUpdate runs again
 * on each GameManager gold change while the popup is enabled. Each buy method spends the price
 * through GameManager. Only if that succeeds does it trigger the matching StageManager action and
 * close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In game item popup
/// </summary>
public class ItemPopup : PopupBase
{
    public StageManager stageManager;
    
    public Text remainCoinText;

    [Header("Item 01")]
    public int itemPrice01 = 50;
    public Text itemPriceText01;
    public Button itemButton01;

    [Header("Item 02")]
    public int itemPrice02 = 500;
    public Text itemPriceText02;
    public Button itemButton02;

    [Header("Item 03")]
    public int itemPrice03 = 200;
    public Text itemPriceText03;
    public Button itemButton03;

    public override void Show()
    {
        // UpdateUI runs before base.Show, so prices and button states are already set when the
        // popup appears.
        UpdateUI();
        
        base.Show();
    }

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

    //update item UI..
    void UpdateUI()
    {
        if (itemPriceText01 != null)
        {
            itemPriceText01.text = itemPrice01.ToString();
        }

        if (itemPriceText02 != null)
        {
            itemPriceText02.text = itemPrice02.ToString();
        }

        if (itemPriceText03 != null)
        {
            itemPriceText03.text = itemPrice03.ToString();
        }

        CoinUpdate(GameManager.Instance.GetCoin());
    }

    void CoinUpdate(int coin)
    {
        if(remainCoinText != null)
        {
            remainCoinText.text = coin.ToString();
        }

        if(itemButton01 != null)
        {
            // Uses <=, so a balance of exactly 50 with price 50 enables the button.
            itemButton01.interactable = itemPrice01 <= coin;
        }

        if (itemButton02 != null)
        {
            itemButton02.interactable = itemPrice02 <= coin;
        }

        if(stageManager != null && itemButton03 != null)
        {
            // Item 03 also needs IsRowUp to be false, and its button is left as it is when no
            // stageManager is set.
            itemButton03.interactable = !stageManager.IsRowUp() && itemPrice03 <= coin;
        }
    }

    public void UseItem01()
    {
        if(stageManager != null)
        {
            // Nothing happens without a stageManager, and a failed SpendCoin leaves the popup
            // open.
            if (GameManager.Instance.SpendCoin(itemPrice01))
            {
                stageManager.UseMissileLauncher();
                Hide();
            }
        }
    }

    public void UseItem02()
    {
        if (stageManager != null)
        {
            if (GameManager.Instance.SpendCoin(itemPrice02))
            {
                stageManager.UseRocket();
                Hide();
            }
        }
    }

    public void UseItem03()
    {
        if (stageManager != null)
        {
            if (GameManager.Instance.SpendCoin(itemPrice03))
            {
                stageManager.UseRowUp();
                Hide();
            }
        }
    }

}
