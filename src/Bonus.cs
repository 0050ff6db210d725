/*
 * A collectible owned by a BrickManager. Init sets its type and a sprite indexed by that type.
 * Move slides it up or down over 0.1 seconds. A ball entering its trigger plays a sound and
 * removes it. Remove returns it to the manager together with its type, or destroys it when no
 * manager is set. During a move it is also removed early once it drops more than 10 units below
 * the manager's DeadLine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bonus : MonoBehaviour
{
    [Header("Sprite Setting")]
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    [Header("Sound Setting")]
    public AudioClip getClip;

    private BrickManager manager;
    private int bonusType;

    public void Init(BrickManager _manager, int type = 0)
    {
        if (manager == null || manager != _manager)
        {
            this.manager = _manager;
        }

        bonusType = type;

        // The sprite changes only when the type is a valid index; otherwise the previous sprite
        // stays.
        if (spriteRenderer != null && sprites != null && sprites.Length > bonusType)
        {
            spriteRenderer.sprite = sprites[bonusType];
        }
    }

    public int GetBonusType()
    {
        return bonusType;
    }

    public void Move(int row = 0)
    {
        if (gameObject.activeSelf)
        {
            // A coroutine cannot start on an inactive object, so an inactive bonus does not move.
            // Starting it by name passes row as its single argument.
            StartCoroutine("MoveAsync", row);
        }
    }

    IEnumerator MoveAsync(int row)
    {
        float runningTime = 0f;
        float percentage = 0f;
        float time = 0.1f;

        Vector3 position = transform.position;
        Vector3 endPosition = position;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            percentage = runningTime / time;
            float t = Mathf.Lerp(0f, 1f, percentage);

            endPosition.x = transform.position.x;
            // Row 0 or below moves down 30 units. Row n above 0 moves up 30 × n, e.g. row 2 rises
            // 60 units.
            if (row <= 0)
            {
                endPosition = position + Vector3.Lerp(Vector3.zero, Vector3.down * 30f, Mathf.Clamp(t, 0f, 1f));
            }
            else
            {
                endPosition = position + Vector3.Lerp(Vector3.zero, Vector3.up * (30f * row), Mathf.Clamp(t, 0f, 1f));
            }

            transform.position = endPosition;

            // 하단 체크
            if (manager != null)
            {
                // This is checked every frame, and break ends the coroutine so the removed bonus
                // is not moved again.
                if (transform.position.y < manager.DeadLine() - 10f)
                {
                    Remove();
                    break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.tag.Equals("Ball"))
        {
            if (getClip != null)
            {
                SoundManager.Instance.PlaySound(getClip, 0.2f);
            }

            Remove();
        }
    }

    public void Remove()
    {
        if (manager != null)
        {
            // The manager decides what happens to the object, and it gets the type so it can tell
            // which bonus was collected.
            manager.RemoveBonus(this, bonusType);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
