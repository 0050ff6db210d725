/*
 * Pause popup that plays the button sound on show, hide and both actions. Retry loads the Game
 * scene and MoveTitle loads Title; both first delete Backup.dat from persistent storage.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Show and hide popup
/// </summary>
public class PauseUI : PopupBase 
{
    public override void Show()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        base.Show();       
    }

    //hide
    public override void Hide()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }
        base.Hide();
    }

    //retry button
    public void Retry()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        // The saved state file is removed before leaving, so no Backup.dat remains when the next
        // scene loads.
        DeleteState();

        GameManager.Instance.MoveScene("Game");
    }

    //move title scene
    public void MoveTitle()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        DeleteState();

        GameManager.Instance.MoveScene("Title");
    }

    //restart and move title remove backup
    private void DeleteState()
    {
        string path = Application.persistentDataPath + "/Backup.dat";
        // Checked first, so nothing is done when no backup exists.
        if(File.Exists(path))
        {
            File.Delete(path);
        }
    }

}
