/*
 * A thunder block that strikes every brick in its row or column each time a ball stops touching
 * it. Init sets the manager, the HP and the direction; OnCollisionExit2D plays the sound, calls
 * Strike and then lowers hp by the ball's damage. At 0 or below, the block goes to
 * BrickManager.RemoveThunder, or is destroyed if there is no manager; otherwise the HP text is
 * updated. Move slides the block over 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Thunder : MonoBehaviour
{
    public Text textHP;

    [Header("Sound Setting")]
    public AudioClip crashClip;

    private BrickManager manager;
    private int hp = 1;
    private int directFlag = 0;     // 0 == 가로(row)    1 == 세로(column)

    public void Init(BrickManager _manager, int _hp, int direct)
    {
        manager = _manager;
        hp = _hp;
        // Random.Range(0, 2) excludes 2, so a new direction is 0 or 1.
        directFlag = (direct == -1) ? Random.Range(0, 2) : direct;  // -1 이면 새로 정하고, 복구된 값은 그대로.

        if (textHP != null)
        {
            textHP.text = hp.ToString();
        }
    }

    public int GetHP()
    {
        return hp;
    }

    public int GetDirectFlag()
    {
        return directFlag;
    }

    public void Move(int row = 0)
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine("MoveAsync", row);
        }
    }

    IEnumerator MoveAsync(int row)
    {
        float runningTime = 0f;
        float percentage = 0f;
        float time = 0.1f;

        Vector3 position = transform.position;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            percentage = runningTime / time;
            float t = Mathf.Clamp(percentage, 0f, 1f);

            // Any row of 0 or less moves the block down 30 units; row 2 moves it up 60.
            if (row <= 0)
            {
                transform.position = position + Vector3.Lerp(Vector3.zero, Vector3.down * 30f, t);
            }
            else
            {
                transform.position = position + Vector3.Lerp(Vector3.zero, Vector3.up * (30f * row), t);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    void Strike(int damage)     // 같은 줄(가로 또는 세로)의 Brick들에게 번개를 친다.
    {
        if (manager == null)
        {
            return;
        }

        Brick[] bricks = manager.GetRandomBricks(manager.GetBrickCount());
        List<Brick> targets = new List<Brick>();

        foreach (Brick brick in bricks)
        {
            Vector3 diff = brick.transform.position - transform.position;

            // Row mode keeps bricks whose centre is less than half a brick height away vertically,
            // and column mode less than half a brick width horizontally. With a brickHeight of 20,
            // for example, a brick 9 units higher is struck and one 10 units higher is not.
            if (directFlag == 0 ? Mathf.Abs(diff.y) < manager.brickHeight / 2 : Mathf.Abs(diff.x) < manager.brickWidth / 2)
            {
                targets.Add(brick);
            }
        }

        Vector3[] positions = new Vector3[targets.Count];   // 깨지기 전에 위치를 저장.
        for (int i = 0; i < targets.Count; i++)
        {
            positions[i] = targets[i].transform.position;
        }

        manager.ShowThunderEffect(true, transform.position, positions);

        foreach (Brick brick in targets)
        {
            brick.Damage(damage);
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.tag.Equals("Ball"))
        {
            Ball hitBall = col.transform.GetComponent<Ball>();

            // Damage stays 1 when the object tagged Ball has no Ball component.
            int damage = 1;
            if (hitBall != null)
            {
                damage = hitBall.GetDamage();
            }

            if (crashClip != null)
            {
                SoundManager.Instance.PlaySound(crashClip, 0.5f);
            }

            // Strike runs before hp drops, so the hit that removes the block still strikes.
            Strike(damage);

            hp -= damage;

            if (hp <= 0)
            {
                if (manager != null)
                {
                    manager.RemoveThunder(this);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else if (textHP != null)
            {
                textHP.text = hp.ToString();
            }
        }
    }
}
