/*
 * Popup that shows the bronze, silver and gold medal counts from GameManager. It refreshes them on
 * every Show and plays the button sound on both show and hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalsUI : PopupBase
{
    public Text bronzText;
    public Text silverText;
    public Text goldText;

    public override void Hide()
    {
        if(buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        base.Hide();
    }

    public override void Show()
    {
        InitUI();

        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        base.Show();
    }

    void InitUI()
    {
        if (bronzText != null)
        {
            // Medal kinds are requested as 1, 2 and 3 for bronze, silver and gold.
            bronzText.text = GameManager.Instance.GetMedal(1).ToString();
        }

        if (silverText != null)
        {
            silverText.text = GameManager.Instance.GetMedal(2).ToString();
        }

        if (goldText != null)
        {
            goldText.text = GameManager.Instance.GetMedal(3).ToString();
        }
    }
}
