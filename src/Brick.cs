/*
 * A brick with hit points shown in a text label, set up by BrickManager through Init with a type.
 * Type 0 is a normal brick whose sprite follows hp in steps of 10. Other types use
 * specialBricks[type - 1] and replay a frame animation every 2 seconds. A ball leaving contact
 * deals the ball's damage, and type 1 bricks also add coins equal to the hp actually removed. At
 * zero hp the brick goes to the manager's RemoveBrick, or is destroyed when no manager is set.
 * Move slides it vertically and then reports to MoveEndBricks; a hit that it survives plays a
 * short scale pulse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Brick : MonoBehaviour
{
    public Text textHP;
    public SpriteRenderer spriteRenderer;

    [Header("Normal Brick")]
    public Sprite[] sprites;
    public Color normalText;

    [System.Serializable]
    public class SpecialBrick
    {
        public string name;
        public Sprite[] aniSprites;
        public Color textColor;
    }

    [Header("Special Bricks")]
    public SpecialBrick[] specialBricks;

    [Header("Sound Setting")]
    public AudioClip crashClip;
    public AudioClip coinClip;

    /// <summary>
    /// Type 0 is a normal brick. Any other value indexes specialBricks at type - 1. Type 1 also
    /// plays the coin sound and pays coins.
    /// </summary>
    private int brickType;
    private BrickManager manager;
    /// <summary>
    /// True while CollisionAsync runs, so a new hit knows to restart the pulse.
    /// </summary>
    private bool isCollision = false;
    /// <summary>
    /// Stops SpriteAnimation from being started again while it is still playing.
    /// </summary>
    private bool isAnimation = false;
    private int hp = 1;

    public void Init(BrickManager _manager, int _hp, int type = 0)
    {
        if (manager == null || manager != _manager)
        {
            manager = _manager;
        }

        hp = _hp;
        brickType = type;

        ChangeSprite();

        if (textHP != null)
        {
            textHP.text = hp.ToString();

            // For type 0 this test holds for any array, and the ternary picks normalText. For type
            // 2 with two special bricks, 2 > 1 holds and the colour comes from specialBricks[1].
            if (specialBricks.Length > brickType - 1)
            {
                textHP.color = (brickType == 0) ? normalText : specialBricks[brickType - 1].textColor; 
            }
            else
            {
                textHP.color = normalText;
            }
        }

        // Cleared so that a brick set up again with Init can start its animation.
        isAnimation = false;

        if (brickType != 0)
        {
            // The first replay is after 2 seconds, then another every 2 seconds.
            InvokeRepeating("ChangeSprite", 2f, 2f);
        }
        
        // Clears any scale left by a pulse that was cut off.
        transform.localScale = Vector3.one;
    }

    public int GetHP()
    {
        return hp;
    }

    public int GetTypeFlag()
    {
        return brickType;
    }

    public void DamageAll()
    {
        if (brickType == 1)
        {
            if (coinClip != null)
            {
                SoundManager.Instance.PlaySound(coinClip, 0.5f);
            }
        }
        else
        {
            if (crashClip != null)
            {
                SoundManager.Instance.PlaySound(crashClip, 0.5f);
            }
        }

        // Dealing the brick's full remaining hp brings it to 0, so Remove runs. A type 1 brick
        // pays out all of its hp as coins.
        Damage(hp);
    }

    public void Damage(int power)
    {
        if (brickType == 1)
        {
            // Coins are capped at the hp that is left: hp 3 hit for 5 gives 3 coins.
            GameManager.Instance.AddCoin(Mathf.Min(hp, power));
        }

        hp -= power;

        if (hp <= 0)
        {
            Remove();
        }
        else
        {
            if (textHP != null)
            {
                textHP.text = hp.ToString();
            }

            ChangeSprite();
            // The pulse plays only when the brick survives the hit.
            CollisionEffect(false);
        }
    }

    public void ChangeSprite()
    {
        if (spriteRenderer != null)
        {
            //에니메이션 추가 : 스페셜 브릭만
            if (brickType == 0)
            {
                // Ten hp per sprite step: hp 0 to 9 uses sprite 0, and hp 25 uses sprite 2. Values
                // past the end of the array use the last sprite.
                int idx = hp / 10;

                if (sprites.Length > idx)
                {
                    spriteRenderer.sprite = sprites[idx];
                }
                else
                {
                    spriteRenderer.sprite = sprites[sprites.Length-1];
                }
            }
            else
            {
                // Special bricks animate instead of stepping. The active check is needed because a
                // coroutine cannot start on an inactive object.
                if (isAnimation == false && gameObject.activeSelf)
                {
                    StartCoroutine("SpriteAnimation");
                }
            }
        }
    }

    IEnumerator SpriteAnimation()
    {
        isAnimation = true;

        if (specialBricks != null && specialBricks.Length > brickType - 1)
        {
            spriteRenderer.sprite = specialBricks[brickType - 1].aniSprites[0];

            // Shows frames 1 to n-1 at 0.03 seconds each, then returns to frame 0. With 5 frames
            // this takes about 0.12 seconds.
            for (int i = 1; i < specialBricks[brickType - 1].aniSprites.Length; i++)
            {
                spriteRenderer.sprite = specialBricks[brickType - 1].aniSprites[i];

                yield return new WaitForSeconds(0.03f);
            }

            spriteRenderer.sprite = specialBricks[brickType - 1].aniSprites[0];
        }

        isAnimation = false;
    }

    public void Move(int row = 0)
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine("MoveAsync", row);
        }
        else
        {
            if (manager != null)
            {
                // An inactive brick reports right away, so the manager still gets its completion
                // call without an animation.
                manager.MoveEndBricks(this);
            }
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

            // Same path as the bonus move: 30 units down for row 0 or below, or 30 × row units up.
            if (row <= 0)
            {
                endPosition = position + Vector3.Lerp(Vector3.zero, Vector3.down * 30f, Mathf.Clamp(t, 0f, 1f));
            }
            else
            {
                endPosition = position + Vector3.Lerp(Vector3.zero, Vector3.up * (30f * row), Mathf.Clamp(t, 0f, 1f));
            }

            transform.position = endPosition;

            yield return new WaitForEndOfFrame();
        }

        if (manager != null)
        {
            manager.MoveEndBricks(this);
        }
    }

    public void CollisionEffect(bool isGameOver)
    {
        if (isCollision)
        {
            // The running pulse is stopped first so that two coroutines never write localScale at
            // once.
            StopCoroutine("CollisionAsync");
        }

        StartCoroutine("CollisionAsync");
    }

    IEnumerator CollisionAsync()
    {
        isCollision = true;

        float runningTime = 0f;
        float percentage = 0f;
        float time = 0.1f;

        Vector3 endScale = Vector3.one;

        while (percentage < 1)
        {
            runningTime += Time.deltaTime;

            percentage = runningTime / time;
            float t = Mathf.Lerp(0f, 1f, percentage);

            // The scale shrinks from 1.2 back to 1 over 0.1 seconds.
            endScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one, Mathf.Clamp(t, 0f, 1f));

            transform.localScale = endScale;

            yield return new WaitForEndOfFrame();
        }

        isCollision = false;
    }

    void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.tag.Equals("Ball"))
        {
            Ball hitBall = col.transform.GetComponent<Ball>();

            // If the colliding object has no Ball component, the hit deals 1 damage.
            int damage = 1;
            if (hitBall != null)
            {
                damage = hitBall.GetDamage();
            }

            if (brickType == 1)
            {
                if (coinClip != null)
                {
                    SoundManager.Instance.PlaySound(coinClip, 0.5f);
                }
            }
            else
            {
                if (crashClip != null)
                {
                    SoundManager.Instance.PlaySound(crashClip, 0.5f);
                }
            }

            Damage(damage);
        }
    }

    void Remove() 
    {
        if (manager != null)
        {
            // The manager gets the type along with the brick, so it knows which kind was
            // destroyed.
            manager.RemoveBrick(this, brickType);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
