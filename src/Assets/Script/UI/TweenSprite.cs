/*
 * Tween that swaps a SpriteRenderer's sprite according to progress, stepping through the sprites
 * array from first to last.
 */
using UnityEngine;

public class TweenSprite : Tween
{
    public Sprite[] sprites;
    public SpriteRenderer spriteRenderer;

    public override void Start()
    {
        base.Start();
    }

    private void Reset()
    {
        if(spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            if(spriteRenderer != null)
            {
                // In the editor, Reset seeds the array with the renderer's current sprite.
                sprites = new Sprite[1] { spriteRenderer.sprite };
            }
        }
    }

    public override void Apply(float percentage)
    {
        float curveData = Mathf.Lerp(0, 1, percentage);

        if(spriteRenderer != null && sprites.Length > 0)
        {
            // Truncation means the last sprite appears only at full progress: with 4 sprites, 0.99
            // gives index 2 and 1 gives index 3.
            int index = (int)((sprites.Length - 1) * Mathf.Clamp(curveData, 0, 1));

            if(sprites[index] != null)
            {
                spriteRenderer.sprite = sprites[index];
            }
        }
    }
}
