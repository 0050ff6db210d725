/*
 * A falling marker that is collected later. Init places it, picks its sprite by type and activates
 * it. Move lets it fall, faster and faster, to the height StageManager.GetLastPosition reports.
 * Pickup stops the fall, moves it to a target over 0.2 seconds and then hands it to the manager's
 * RemoveDummy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dummy : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    private BrickManager manager;
    private int dummyType;

    public void Init(BrickManager _manager, Vector3 position, int type)
    {
        manager = _manager;
        dummyType = type;

        transform.position = position;

        // A type outside the sprites array keeps the current sprite, though the type is still
        // stored for GetDummyType.
        if (spriteRenderer != null && sprites != null && sprites.Length > dummyType)
        {
            spriteRenderer.sprite = sprites[dummyType];
        }

        gameObject.SetActive(true);
    }

    public int GetDummyType()
    {
        return dummyType;
    }

    public void Move()  // 바닥(발사 위치의 높이)까지 떨어진다.
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine("MoveAsync");
        }
    }

    IEnumerator MoveAsync()
    {
        // Without a manager or stage manager, the end height is the current height, so the fall
        // loop never runs.
        float endY = transform.position.y;
        if (manager != null && manager.stageManager != null)
        {
            endY = manager.stageManager.GetLastPosition().y;
        }

        float speed = 0f;

        // A dummy already at or below the end height does not move.
        while (transform.position.y > endY)
        {
            speed += 1500f * Time.deltaTime;    // 중력처럼 점점 빠르게.

            Vector3 position = transform.position;
            // Max stops it exactly at the end height instead of passing it. At 60 frames a second
            // the speed is 25 after the first frame, a drop of about 0.42 units, and it grows by
            // 25 each frame.
            position.y = Mathf.Max(endY, position.y - speed * Time.deltaTime);
            transform.position = position;

            yield return null;
        }
    }

    public void Pickup(Vector3 target)  // 떨어지는 중이면 멈추고 target으로 이동한 뒤 사라진다.
    {
        // The fall is stopped by name, the same way Move started it, so it cannot keep pulling the
        // dummy down during the pickup.
        StopCoroutine("MoveAsync");

        if (gameObject.activeSelf)
        {
            StartCoroutine(PickupAsync(target));
        }
        else if (manager != null)
        {
            manager.RemoveDummy(this);
        }
    }

    IEnumerator PickupAsync(Vector3 target)
    {
        float runningTime = 0f;
        float percentage = 0f;
        float time = 0.2f;

        Vector3 position = transform.position;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            percentage = runningTime / time;
            // Clamping lands the final frame exactly on the target.
            transform.position = Vector3.Lerp(position, target, Mathf.Clamp(percentage, 0f, 1f));

            yield return new WaitForEndOfFrame();
        }

        if (manager != null)
        {
            manager.RemoveDummy(this);
        }
        else
        {
            // With no manager the dummy is only hidden, not destroyed.
            gameObject.SetActive(false);
        }
    }
}
