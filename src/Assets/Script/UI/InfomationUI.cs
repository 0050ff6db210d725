/*
 * Top bar that shows the current score, best score and coin count. It reads best and coin from
 * GameManager at Start, then follows coin changes through UpdateGoldCallback, which it subscribes
 * to only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfomationUI : MonoBehaviour
{
    public Text textScore;          //Top map score

    public Text textBestScore;      //Top best score
    public Text textCoinText;       //Top coin

    private int best;
    private int coin;

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled bar receives no coin updates; Init
        // runs only once, at Start.
        GameManager.Instance.UpdateGoldCallback += UpdateCoin;
    }

    void OnDisable()
    {
        GameManager.Instance.UpdateGoldCallback -= UpdateCoin;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        best = GameManager.Instance.GetBestScore();
        coin = GameManager.Instance.GetCoin();

        if (textBestScore != null)
        {
            textBestScore.text = best.ToString();
        }

        if(textCoinText != null)
        {
            textCoinText.text = coin.ToString();
        }

    }

    public void UpdateScore(int score)
    {
        if(textScore != null)
        {
            textScore.text = score.ToString();
        }

        // The comparison uses the best value loaded at Init, not any score shown since then.
        if (best < score)
        {
            if (textBestScore != null)
            {
                textBestScore.text = score.ToString();
            }
        }
    }

    public void UpdateCoin(int value)
    {
        coin = value;
        if (textCoinText != null)
        {
            textCoinText.text = coin.ToString();
        }
    }
}
