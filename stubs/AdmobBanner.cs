// Stand-in for the AdMob banner behaviour that QuitUI shows and hides: no ad is fetched; the banner is shown or
// hidden (isShown) and prints so.
using UnityEngine;

public class AdmobBanner : MonoBehaviour
{
    public bool isShown;

    public void ShowAD()
    {
        isShown = true;
        Debug.Log("AdmobBanner: banner shown");
    }

    public void HideAD()
    {
        isShown = false;
        Debug.Log("AdmobBanner: banner hidden");
    }
}
