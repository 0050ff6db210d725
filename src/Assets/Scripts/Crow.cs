/*
 * An obstacle with hit points that loses them when a ball stops touching it. Init sets the owning
 * manager and the starting hp and shows the hp on its text. Move slides it by whole rows over 0.1
 * seconds. A hit that brings hp to zero or below hands it to the manager's RemoveCrow, or destroys
 * it if no manager was given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Crow : MonoBehaviour
{
    public Text textHP;

    [Header("Sound Setting")]
    public AudioClip crashClip;

    private BrickManager manager;
    private int hp = 1;

    public void Init(BrickManager _manager, int _hp)
    {
        manager = _manager;
        hp = _hp;

        if (textHP != null)
        {
            textHP.text = hp.ToString();
        }
    }

    public int GetHP()
    {
        return hp;
    }

    public void Move(int row = 0)
    {
        if (gameObject.activeSelf)
        {
            // The coroutine is started by name, and only while the object is active, since Unity
            // cannot run coroutines on an inactive GameObject.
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
            // Clamping puts the last frame exactly on the target even when the elapsed time
            // overshoots 0.1 seconds.
            float t = Mathf.Clamp(percentage, 0f, 1f);

            // A row of 0 or below moves down one 30-unit step, the brickHeight the Game scene
            // uses. A row of 2 moves up 60.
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

    /// <summary>
    /// Damage is applied when the ball leaves contact. For example, hp 3 hit by a damage-2 ball
    /// becomes 1 and shows 1; the next such hit removes the crow without changing the text.
    /// </summary>
    void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.tag.Equals("Ball"))
        {
            Ball hitBall = col.transform.GetComponent<Ball>();

            int damage = 1;
            if (hitBall != null)
            {
                damage = hitBall.GetDamage();
            }

            if (crashClip != null)
            {
                SoundManager.Instance.PlaySound(crashClip, 0.5f);
            }

            hp -= damage;

            if (hp <= 0)
            {
                if (manager != null)
                {
                    manager.RemoveCrow(this);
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
