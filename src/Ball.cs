/*
 * A ball that a Shooter launches: Init stores the velocity and damage, picks a sprite by damage
 * level and starts the rigidbody moving. While it flies, each contact with a "Brick" pushes its
 * direction out of near-horizontal angles, and a "Pickup" contact hands it to the Shooter. MoveEnd
 * slides the ball to a given point over about 0.1 seconds, then HideBall deactivates it and asks
 * the Shooter to run PickupCheck. Stop freezes the body, and Move sets it going again with the
 * stored power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Rigidbody2D rigid2D;
    public TrailRenderer trail;
    public SpriteRenderer spriteRenderer;
    public Sprite[] sprites;

    /// <summary>
    /// Set by Init. CheckDirection reads shotPower from it without a null check, so Init must have
    /// run before the ball touches a brick.
    /// </summary>
    private Shooter manager;
    private int damage = 1;
    private Vector2 power = Vector2.zero;
    private Vector2 endPosition = Vector2.zero;

    void Start()
    {
        if (trail != null)
        {
            // The trail is drawn on the "Ball" layer at order -1, behind sprites on that layer
            // with order 0 or higher.
            trail.sortingLayerName = "Ball";
            trail.sortingOrder = -1;
        }
    }

    public void Init(Shooter _manager, Vector2 _power, int _damage)
    {
        if (manager == null || manager != _manager)
        {
            this.manager = _manager;
        }

        if (spriteRenderer != null && sprites != null)
        {
            // Damage 1 maps to sprite 0. A damage past the end of the array uses the last sprite,
            // e.g. with 3 sprites, damage 5 gives idx 4 and shows sprites[2].
            int idx = _damage - 1;
            if (idx < sprites.Length)
            {
                spriteRenderer.sprite = sprites[idx];
            }
            else
            {
                spriteRenderer.sprite = sprites[sprites.Length - 1];
            }
        }

        this.power = _power;
        this.damage = _damage;

        Move();
    }

    public void Move()
    {
        if (rigid2D != null)
        {
            rigid2D.WakeUp();
            // Turning off kinematic mode lets physics move the body again after Stop set it on.
            rigid2D.isKinematic = false;
            rigid2D.velocity = power;
        }
    }

    public void MoveEnd(Vector2 end)
    {
        this.endPosition = end;
        StartCoroutine(MoveEndAsync());
    }

    IEnumerator MoveEndAsync()
    {
        float runningTime = 0f;
        float percentage = 0f;
        // Lasts 0.1 seconds. At about 60 frames per second each frame adds about 0.017, so the
        // slide takes about six frames.
        float time = 0.1f;

        // The start point is captured once, so the ball travels in a straight line from where it
        // was when MoveEnd was called.
        Vector3 position = transform.position;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;
            percentage = runningTime / time;
            float t = Mathf.Lerp(0f, 1f, percentage);

            transform.position = Vector3.Lerp(position, endPosition, Mathf.Clamp(t, 0f, 1f));

            yield return new WaitForEndOfFrame();
        }

        transform.position = endPosition;

        HideBall();
    }

    public void HideBall()
    {
        if (trail != null)
        {
            trail.gameObject.SetActive(false);
        }

        // The ball is made inactive before PickupCheck runs, so the Shooter sees it as already
        // gone.
        gameObject.SetActive(false);

        if (manager != null)
        {
            manager.PickupCheck();
        }
    }

    public void Stop()
    {
        if (rigid2D != null)
        {
            rigid2D.Sleep();
            rigid2D.isKinematic = true;
        }
    }

    public int GetDamage()
    {
        return damage;
    }
    
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.tag.Equals("Brick"))
        {
            CheckDirection();
        }
        else if (col.transform.tag.Equals("Pickup"))
        {
            PickUp();
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        // The correction also runs on exit, after the physics bounce has set the new velocity.
        if (col.transform.tag.Equals("Brick"))
        {
            CheckDirection();
        }
    }

    void CheckDirection()
    {
        if (rigid2D != null)
        {
            // Atan2 gives degrees from -180 to 180, with 0 pointing right and 90 pointing up.
            float angle = Point2Angle(rigid2D.velocity.normalized);
            // Speed is reset to the Shooter's shotPower, not kept from the current velocity.
            float power = manager.shotPower;
            // Example: a direction of (0.999, 0.035) gives about 2 degrees. That falls in the (0,
            // 10) band and is replaced by the 10 degree direction. The bounds are exclusive, so
            // exactly 0, ±10, ±170 or 180 are left unchanged.
            if (angle > 170 && angle < 180)
            {
                Vector2 v = Angle2Direction(170f);
                rigid2D.velocity = v * power;
            }
            else if (angle > 0 && angle < 10)
            {
                Vector2 v = Angle2Direction(10f);
                rigid2D.velocity = v * power;
            }
            else if (angle > -10 && angle < 0)
            {
                Vector2 v = Angle2Direction(-10f);
                rigid2D.velocity = v * power;
            }
            else if (angle > -180 && angle < -170)
            {
                Vector2 v = Angle2Direction(-170f);
                rigid2D.velocity = v * power;
            }
        }
    }

    public void PickUp()
    {
        if (manager != null)
        {
            manager.PickupBall(gameObject);
        }
    }

    public float Point2Angle(Vector3 point)
    {
        return Mathf.Atan2(point.y, point.x) * Mathf.Rad2Deg;
    }

    public Vector2 Angle2Direction(float angle)
    {
        // Works as the inverse of Point2Angle: 10 degrees gives about (0.985, 0.174), a unit
        // vector.
        return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
    }
}
