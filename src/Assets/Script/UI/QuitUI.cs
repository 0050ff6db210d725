/*
 * Quit confirmation popup that shows a banner ad while open and hides it on close; QuitGame exits
 * the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitUI : PopupBase
{
    public AdmobBanner banner;

    public override void Show()
    {
        if(banner != null)
        {
            banner.ShowAD();
        }

        base.Show();
    }

    public override void Hide()
    {
        if(banner != null)
        {
            banner.HideAD();
        }

        base.Hide();
    }

    //quit game
    public void QuitGame()
    {
        Application.Quit();
    }

}
