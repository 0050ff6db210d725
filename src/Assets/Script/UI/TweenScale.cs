/*
 * Tween that adds an offset to the scale recorded at Start: scaleValue times a curve value, or a
 * linear blend from zero to scaleValue.
 */
using UnityEngine;

public class TweenScale : Tween
{

    public AnimationCurve scaleCurve;

    public Vector3 scaleValue;    
    private Vector3 originScale;

    public override void Start()
    {
        SetScale();

        base.Start();
    }

    public void SetScale()
    {
        originScale = transform.localScale;
    }

    public override void Apply(float percentage)
    {
        float curveData = Mathf.Lerp(0, 1, percentage);
        if(scaleCurve != null && scaleCurve.keys.Length > 1)
        {
            // With scaleValue (1,1,1), a curve value of 0.5 and an original scale of 1, each axis
            // becomes 1.5.
            Vector3 tempScale = scaleValue * scaleCurve.Evaluate(Mathf.Clamp(curveData, 0, 1));

            transform.localScale = originScale + tempScale;
        }
        else
        {
            transform.localScale = originScale + Vector3.Lerp(Vector3.zero, scaleValue, curveData);
        }
       
    }

}
