/*
 * Clear popup that plays an optional sound when shown, turns on one info object picked by index,
 * and hides itself and all info objects three seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

//Clear popup UI
public class ClearUI : MonoBehaviour
{
    public GameObject[] clearInfos;

    [Header("Sound Setting")]
    public AudioClip effectClip;

    [HideInInspector]
    public bool isShow;
    private bool isShowInfo;

    public void OnEnable()
    {
        isShow = true;
    }

    void OnDisable()
    {
        isShow = false;
    }

    public void Show(int type)
    {
        gameObject.SetActive(true);
        if(effectClip != null)
        {
            SoundManager.Instance.PlaySound(effectClip, 0.5f, true);
        }

        // An out-of-range type, such as 3 with three entries, skips the info object but still
        // shows the popup.
        if(clearInfos != null && clearInfos.Length > type)
        {
            clearInfos[type].SetActive(true);
        }

        // Cancelling the pending Hide gives a second Show within three seconds a full three
        // seconds again.
        if (isShowInfo)
        {
            CancelInvoke("Hide");
        }
        isShowInfo = true;
        Invoke("Hide", 3f);
    }

    public void Hide()
    {
        isShowInfo = false;
        if (clearInfos != null)
        {
            for (int i = 0; i < clearInfos.Length; i++)
            {
                clearInfos[i].SetActive(false);
            }
        }

        gameObject.SetActive(false);
    }
    
}
