/*
 * Fires one missile at each given brick from the launcher's position; each flies in a straight
 * line for `time` seconds and damages its brick when it arrives. Show sets flyingCount to the
 * number of bricks and starts one MissileAsync coroutine per missile. Each coroutine lowers the
 * count when its missile lands, and the last one calls End. Missiles are pooled: GetMissile reuses
 * a hidden one before it instantiates a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileLaunch : MonoBehaviour
{
    public GameObject prefabMissile;
    public float time = 0.5f;   // 미사일이 Brick까지 날아가는 시간.

    private StageManager stageManager;
    private List<GameObject> missileObjects = new List<GameObject>();
    private int flyingCount = 0;

    public void Show(StageManager _stageManager, Brick[] bricks)
    {
        stageManager = _stageManager;
        gameObject.SetActive(true);

        // With no bricks, End runs at once, so StageManager still gets its end call.
        if (bricks == null || bricks.Length == 0)
        {
            End();
            return;
        }

        flyingCount = bricks.Length;
        for (int i = 0; i < bricks.Length; i++)
        {
            GameObject missile = GetMissile();
            missile.transform.position = transform.position;
            missile.SetActive(true);

            StartCoroutine(MissileAsync(missile, bricks[i]));
        }
    }

    GameObject GetMissile()
    {
        for (int i = 0; i < missileObjects.Count; i++)
        {
            if (!missileObjects[i].activeSelf)
            {
                return missileObjects[i];
            }
        }

        GameObject t = Instantiate(prefabMissile);
        t.transform.SetParent(transform, true);
        missileObjects.Add(t);

        return t;
    }

    IEnumerator MissileAsync(GameObject missile, Brick brick)
    {
        float runningTime = 0f;
        float percentage = 0f;

        Vector3 position = transform.position;
        // The target is read once at launch, so a brick that moves during the flight is not
        // followed.
        Vector3 endPosition = brick.transform.position;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            // If time is 0, the division gives infinity or NaN, and either one ends the loop after
            // the first frame.
            percentage = runningTime / time;
            missile.transform.position = Vector3.Lerp(position, endPosition, Mathf.Clamp(percentage, 0f, 1f));

            yield return null;
        }

        // A brick that was hidden before the missile arrives takes no damage.
        if (brick.gameObject.activeSelf)
        {
            brick.DamageAll();
        }

        missile.SetActive(false);

        flyingCount--;
        if (flyingCount <= 0)
        {
            End();
        }
    }

    void End()  // 숨긴 뒤 바로 알린다. (숨기면 코루틴이 멈추므로 같은 곳에서 호출)
    {
        gameObject.SetActive(false);

        if (stageManager != null)
        {
            stageManager.EndMissileLauncher();
        }
    }
}
