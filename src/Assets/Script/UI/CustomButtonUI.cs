/*
 * Copies a Unity Button's state onto extra graphics. Each frame it reads the button's interactable
 * flag and toggles a highlight object. When the button uses color tint, it paints each listed
 * graphic with the disabled, normal or pressed color from that graphic's own ColorBlock. The
 * pointer handlers raise their UnityEvents and set the press flag that picks the pressed color.
 * ExecuteInEditMode lets the sync run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.EventSystems;


/// <summary>
/// Custom button UI. Support use animation on color value editor
/// </summary>
[ExecuteInEditMode]
public class CustomButtonUI : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    public Button targetButton;

    public GameObject highlight;
    public List<CustomGraphicInfo> graphics; 
       
    public UnityEvent downEvent;
    public UnityEvent upEvent;
    public UnityEvent exitEvent;

    private bool interactable;
    private bool press;

    void Start()
    {
        Sync();
    }

    /// <summary>
    /// Syncing in LateUpdate picks up interactable changes that other scripts made earlier in the
    /// same frame.
    /// </summary>
    void LateUpdate()
    {
        Sync();
    }

    private void Sync()
    {
        if (targetButton == null) return;

        interactable = targetButton.interactable;
        
        UpdateGraphic();
    }

    //color update
    private void UpdateGraphic()
    {
        if (targetButton == null) return;

        if(highlight != null)
        {
            highlight.SetActive(interactable);  
        }

        if(targetButton.transition == Selectable.Transition.ColorTint)
        {
            for (int i = 0; i < graphics.Count; ++i)
            {
                if (graphics[i].targetGraphic != null)
                {
                    // Disabled takes priority over pressed, so a non-interactable button that is
                    // held down still shows disabledColor.
                    if (!interactable)
                    {
                        graphics[i].targetGraphic.color = graphics[i].colorBlock.disabledColor;
                    }
                    else if (!press)
                    {
                        graphics[i].targetGraphic.color = graphics[i].colorBlock.normalColor;
                    }
                    else
                    {
                        graphics[i].targetGraphic.color = graphics[i].colorBlock.pressedColor;
                    }
                }
            }
        }
        
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
        if (downEvent != null)
        {
            downEvent.Invoke();
        }
        press = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {        
        if (upEvent != null)
        {
            upEvent.Invoke();
        }
        press = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (exitEvent != null)
        {
            exitEvent.Invoke();
        }
        // Clearing press on exit stops the pressed color from staying on when the pointer leaves
        // before release.
        press = false;
    }

    /// <summary>
    /// In the editor, Reset fills targetButton from a Button on the same object.
    /// </summary>
    void Reset()
    {
        targetButton = GetComponent<Button>();
    }
}

[System.Serializable]
public class CustomGraphicInfo
{
    public Graphic targetGraphic;
    public ColorBlock colorBlock;

    public CustomGraphicInfo()
    {
        targetGraphic = null;
        // Each new entry starts with Unity's default tint colors.
        colorBlock = ColorBlock.defaultColorBlock;
    }
}
