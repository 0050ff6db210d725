/*
 * Tween that sets local scale between startScale and endScale, shaped by scaleCurve when it has at
 * least two keys and linear otherwise.
 */
using UnityEngine;

public class TweenScaleTo : Tween
{
    public AnimationCurve scaleCurve;

    public Vector3 startScale;
    public Vector3 endScale;

    public override void Start()
    {
        base.Start();
    }

    public override void Apply(float percentage)
    {
        float curveData = Mathf.Lerp(0, 1, percentage);
        if(scaleCurve != null && scaleCurve.keys.Length > 1)
        {
            // Start 1, end 2 and a curve value of 0.25 give a scale of 1.25.
            Vector3 tempScale = (endScale - startScale) * scaleCurve.Evaluate(Mathf.Clamp(curveData, 0, 1));

            transform.localScale = startScale + tempScale;
        }
        else
        {
            transform.localScale = Vector3.Lerp(startScale, endScale, curveData);
        }
       
    }
}
