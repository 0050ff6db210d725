/*
 * Tween that adds a rotation offset to the rotation recorded at Start; the offset grows linearly
 * from zero to rotationValue.
 */
using UnityEngine;

/// <summary>
/// Tween rotate.
/// </summary>
public class TweenRotate : Tween
{
    public Vector3 rotationValue;
    private Vector3 originRotation;

    public bool IsLocal;

    public override void Start()
    {
        // Records the starting rotation before the base Start runs; calling SetRotate again
        // rebases the tween on the current rotation.
        SetRotate();

        base.Start();
    }

    public void SetRotate()
    {
        if(IsLocal == false)
        {
            originRotation = transform.rotation.eulerAngles;

        }
        else
        {
            originRotation = transform.localRotation.eulerAngles;
        }
    }

    public override void Apply(float percentage)
    {
        float curveData = Mathf.Lerp(0, 1, percentage);

        if (IsLocal == true)
        {
            // Because Euler angles are blended, a value of 360 on one axis gives a full turn.
            transform.localRotation = Quaternion.Euler(originRotation + Vector3.Lerp(Vector3.zero, rotationValue, curveData));
        }
        else
        {
            transform.rotation = Quaternion.Euler(originRotation + Vector3.Lerp(Vector3.zero, rotationValue, curveData));
        }
        
    }
}
