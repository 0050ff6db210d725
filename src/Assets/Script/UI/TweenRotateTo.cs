/*
 * Tween that blends Euler angles linearly from startRotate to endRotate, in local or world space.
 */
using UnityEngine;

public class TweenRotateTo : Tween
{
    public Vector3 startRotate;
    public Vector3 endRotate;

    public bool IsLocal;

    public override void Start()
    {
        base.Start();
    }

    public override void Apply(float percentage)
    {
        // Mathf.Lerp clamps its t, so curveData stays between 0 and 1.
        float curveData = Mathf.Lerp(0, 1, percentage);

        if (IsLocal == true)
        {
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRotate, endRotate, curveData));
        }
        else
        {
            transform.rotation = Quaternion.Euler(Vector3.Lerp(startRotate, endRotate, curveData));
        }
    }
}
