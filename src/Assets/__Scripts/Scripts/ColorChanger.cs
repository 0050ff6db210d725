/*
 * Tints this object's renderer material and any UI Graphic on it, lerping from startColor to
 * endColor as the Tween base passes its progress to Apply.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 컬러 변경 애니메이션 클래스
/// </summary>
public class ColorChanger : Tween 
{
	Material material = null;
	Graphic graphic = null;

	public Color startColor = Color.white;
	public Color endColor = Color.white;
	
	public override void Start()
	{
		base.Start();

		if(GetComponent<Renderer>() != null)
		{
			material = GetComponent<Renderer>().material;
		}

		if (graphic == null)
		{
			graphic = GetComponent<Graphic>();
		}
	}

	public override void Apply (float percentage)
	{
		// Mathf.Lerp clamps, so an overshoot like 1.02 gives 1 and the color stops at endColor.
		float tweenValue = Mathf.Lerp(0f, 1f, percentage);
		Color curColor = Color.Lerp(startColor, endColor, tweenValue);

		if (material != null)
		{
			material.color = curColor;
		}
		
		if (graphic != null)
		{
			graphic.color = curColor;
		}
	}
}
