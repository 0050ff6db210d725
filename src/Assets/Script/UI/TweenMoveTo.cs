/*
 * Tween that moves the object from startPosition to endPosition, in local or world space, using
 * the progress value the Tween base passes to Apply.
 */
using UnityEngine;

/// <summary>
/// Tween move. include options
/// </summary>
public class TweenMoveTo : Tween
{
    public AnimationCurve moveCurve;
    public Vector3 startPosition;
	public Vector3 endPosition;

    public bool IsLocal;

    public override void Start()
    {
        base.Start(); 
    }

    public override void Apply(float percentage)
    {
        float curveData = Mathf.Lerp(0, 1, percentage);

        // The curve is used only when it has at least two keys; otherwise the move is a plain
        // linear blend.
        if(moveCurve != null && moveCurve.keys.Length > 1)
        {
            // The curve output scales the offset and is not clamped, so with start 0 and end 10 a
            // curve value of 1.2 gives 12.
            Vector3 tempData = (endPosition - startPosition) * moveCurve.Evaluate(Mathf.Clamp(curveData, 0, 1));
            
            if(IsLocal == true)
            {
                transform.localPosition = startPosition + tempData;
            }
            else
            {
                transform.position = startPosition + tempData;
            }
        }
        else
        {
            if (IsLocal == true)
            {
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp(curveData, 0, 1));
            }
            else
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp(curveData, 0, 1));
            }
        }
        
    }

}
