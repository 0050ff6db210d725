/*
 * Moves the rocket up over one second, from the stage's last position to one brick height above
 * the bricks' start Y. On every frame it breaks each active brick it has risen past. Show stores
 * the StageManager and starts RocketAsync. RocketAsync takes its brick list once at launch, hides
 * the rocket at the end and then calls EndRocket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rocket : MonoBehaviour
{
    private StageManager stageManager;

    public void Show(StageManager _stageManager)
    {
        stageManager = _stageManager;
        gameObject.SetActive(true);

        StartCoroutine("RocketAsync");
    }

    IEnumerator RocketAsync()   // 바닥에서 맨 위까지 1초 동안 올라가며 지나간 Brick들을 모두 깬다.
    {
        BrickManager brickManager = stageManager.brickManager;
        Brick[] bricks = new Brick[0];
        float endY = transform.position.y;

        // Without a BrickManager, no brick is hit and the rocket only rises to its own current
        // height.
        if (brickManager != null)
        {
            bricks = brickManager.GetRandomBricks(brickManager.GetBrickCount());
            endY = brickManager.GetStartY() + brickManager.brickHeight;
        }

        float runningTime = 0f;
        float percentage = 0f;
        float time = 1f;

        Vector3 position = transform.position;
        position.y = stageManager.GetLastPosition().y;
        Vector3 endPosition = new Vector3(position.x, endY, position.z);

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            percentage = runningTime / time;
            transform.position = Vector3.Lerp(position, endPosition, Mathf.Clamp(percentage, 0f, 1f));

            foreach (Brick brick in bricks)
            {
                if (brick.gameObject.activeSelf && brick.transform.position.y <= transform.position.y)
                {
                    brick.DamageAll();
                }
            }

            yield return null;
        }

        gameObject.SetActive(false);    // 숨기면 코루틴이 멈추므로 바로 알린다.
        stageManager.EndRocket();
    }
}
