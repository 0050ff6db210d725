/*
 * Drives a drag-to-aim cannon. While isReady is set, a left-button drag picks a launch angle
 * between 10 and 170 degrees, rotates the cannon body, and draws a touch line plus a circle-cast
 * guide line to the first hit on the guide layers; releasing fires. Firing runs a coroutine that
 * launches up to maxBallCount pooled balls one after another, splitting the total ball count among
 * them. It then starts a second coroutine that slides the cannon to where the first returning ball
 * was picked up. Returning balls arrive through PickupBall and PickupCheck, and once as many have
 * come back as were fired, the stage manager's EndTurn runs after the cannon has stopped moving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class Shooter : MonoBehaviour
{
    [Header("Manager")]
    public StageManager stageManager;

    [Header("Set Body")]
    public Transform cannonBody;
    public SpriteRenderer cannonRenderer;
    public Sprite idleSprite;
    public Sprite shotSprite;
    public bool isAnimation;

    [Header("Set Ball")]
    public Ball prefabBall;
    /// <summary>
    /// Distance along the aim direction from the cannon body at which each fired ball is placed
    /// before launch.
    /// </summary>
    public float positionOffset = 0;
    public Transform groupBall;

    [Header("Set Sound")]
    public AudioClip shotClip;

    [Header("Set Guide Line")]
    public GameObject ballMark;
    public LineRenderer guideLine;
    public LayerMask guideLayer;

    [Header("Set Touch Line")]
    public LineRenderer touchLine;

    [Header("Set Shooter")]
    public float shotPower = 200;
    /// <summary>
    /// Most balls actually fired per shot; when ballCount is larger, the surplus is folded into
    /// each ball's Init value in ShotAction.
    /// </summary>
    public int maxBallCount = 20;

    /// <summary>
    /// World length covered by one repeat of the guide line texture; the tiling is the hit distance
    /// divided by this.
    /// </summary>
    public float lineTileSize = 64f;
    /// <summary>
    /// Texture scroll rate of the guide line, in texture widths per second.
    /// </summary>
    public float lineSpeed = 1f;
    public bool isLineAnimation = true;

    public float touchLineTileSize = 64f;
    public float touchLineSpeed = 1f;

    //Variable
    Vector2 Direction = Vector2.zero;

    /// <summary>
    /// Screen position where the current left-button press began; the drag vector is measured from
    /// it.
    /// </summary>
    Vector3 startInput;

    Vector2 lineTiling = Vector2.one;
    Vector2 lineOffset = Vector2.zero;

    Vector2 touchLineTiling = Vector2.one;
    Vector2 touchLineOffset = Vector2.zero;

    /// <summary>
    /// Length of the guide circle cast; Start replaces this initial value.
    /// </summary>
    float guideDistance = float.MaxValue;

    /// <summary>
    /// Balls owned for the next shot; bonusCount holds balls gained during a turn until ShotReady
    /// merges them in.
    /// </summary>
    int ballCount = 1;
    /// <summary>
    /// Every ball instantiated so far; GetBall reuses entries that are inactive.
    /// </summary>
    List<Ball> pooledBalls = new List<Ball>();

    List<Ball> pickupBalls = new List<Ball>();
    Vector2 ballPosition = Vector2.zero;
    /// <summary>
    /// Position of the first ball picked up in a round; later balls are sent there and the cannon
    /// moves toward its x.
    /// </summary>
    Vector3 lastPosition;

    int bonusCount = 0;

    /// <summary>
    /// Balls picked up in the current round, compared in PickupCheck against the number fired.
    /// </summary>
    int pickupCount = 0;

    bool isReady = false;
    bool isInput = false;
    /// <summary>
    /// Set by the first pickup of a round; MoveAsync waits for it before moving, and PickupCheck
    /// clears it.
    /// </summary>
    bool isPickup = false;
    bool isMoveCannon = false;

    // Use this for initialization
    void Start()
    {
        // Both lines use the Ball sorting layer, with the touch line drawn above the guide line,
        // and stay hidden until a drag draws them.
        if(guideLine != null)
        {
            guideLine.sortingLayerName = "Ball";
            guideLine.sortingOrder = 1;
            guideLine.enabled = false;
        }

        if(touchLine != null)
        {
            touchLine.sortingLayerName = "Ball";
            touchLine.sortingOrder = 2;
            touchLine.enabled = false;
        }

        guideDistance = Mathf.Pow(878400f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        // Any UI element under the pointer cancels aiming and skips input for the frame, so a
        // release over a button never fires.
        if(CheckTouchUI())
        {
            CancelDraw();
            return;
            
        }

        if(isReady)
        {
            if(Input.GetMouseButtonDown(0))
            {
                startInput = Input.mousePosition;

                if (guideLine != null)
                {
                    guideLine.SetPositions(new Vector3[]{ transform.position, transform.position });
                }

                // Marks a gesture that began while ready; the drag and release branches below act
                // only when it is set.
                isInput = true;
            }

            if(isInput && Input.GetMouseButton(0))
            {
                // Drags of 10 pixels or less clear Direction, so a release without real movement
                // fires nothing.
                if (Vector3.Distance(Input.mousePosition, startInput) > 10)
                {
                    Vector3 dir = Input.mousePosition - startInput;

                    // Atan2 gives -180 to 180; adding 360 and taking the remainder maps it to 0 to
                    // 360, so a drag straight up reads 90.
                    float angle = (Point2Angle(dir) + 360) % 360;

                    // Downward drags snap to a side: above 180 up to 270 becomes 180, above 270
                    // becomes 0. The clamp then keeps shots at least 10 degrees off horizontal, so
                    // a drag toward 300 ends at 10.
                    if (!(0 <= angle && angle <= 180))
                    {
                        if(angle <= 270)
                        {
                            angle = 180;
                        }
                        else
                        {
                            angle = 0;
                        }
                    }

                    angle = Mathf.Clamp(angle, 10, 170);

                    if(cannonBody != null)
                    {
                        // The body is rotated by angle minus 90, so aiming at 90 leaves it at rest
                        // and aiming at 10 turns it by -80.
                        cannonBody.localRotation = Quaternion.Euler(Vector3.forward * (angle - 90));
                    }

                    DrawTouch(startInput, Input.mousePosition);

                    Direction = Angle2Direction(angle);
                    DrawLine();
                }
                else
                {
                    Direction = Vector2.zero;
                }
            }

            // A right click during a drag abandons the gesture without firing.
            if (isInput && Input.GetMouseButtonDown(1))
            {
                CancelDraw();
            }


            // Release fires only if the last drag set a nonzero direction; both lines are
            // collapsed and hidden either way.
            if (isInput && Input.GetMouseButtonUp(0))
            {
                if (Direction != Vector2.zero)
                {
                    Shooting();
                }

                if (guideLine != null)
                {
                    guideLine.SetPositions(new Vector3[]{ transform.position, transform.position });
                    guideLine.enabled = false;
                }

                if(touchLine != null)
                {
                    touchLine.SetPositions(new Vector3[] { transform.position, transform.position });
                    touchLine.enabled = false;
                }

                isInput = false;
            }
        }
    }

    void DrawTouch(Vector3 start, Vector3 end)
    {
        if(touchLine != null)
        {
            // Screen points become world points with z zeroed so the line lies in the 2D plane.
            start = Camera.main.ScreenToWorldPoint(start);
            end = Camera.main.ScreenToWorldPoint(end);

            start.z = 0;
            end.z = 0;

            float distance = Vector3.Distance(start, end);

            touchLine.SetPositions(new Vector3[] { start, end });
            touchLine.enabled = true;

            // Tiling repeats the texture once per touchLineTileSize of length, so a 128-unit line
            // with tile size 64 tiles twice. The offset scrolls left each frame, and % 1 keeps it
            // within (-1, 0].
            touchLineTiling = new Vector2(distance / touchLineTileSize, 1f);

            touchLineOffset -= Vector2.right * touchLineSpeed * Time.deltaTime;
            touchLineOffset.x = touchLineOffset.x % 1f;

            touchLine.material.SetTextureScale("_MainTex", touchLineTiling);
            touchLine.material.SetTextureOffset("_MainTex", touchLineOffset);
        }
    }

    /// <summary>
    /// Hides both lines and the landing mark and ends the gesture without firing.
    /// </summary>
    void CancelDraw()
    {
        if (guideLine != null)
        {
            guideLine.SetPositions(new Vector3[] { transform.position, transform.position });
            guideLine.enabled = false;
        }

        if (touchLine != null)
        {
            touchLine.SetPositions(new Vector3[] { transform.position, transform.position });
            touchLine.enabled = false;
        }

        if(ballMark != null)
        {
            ballMark.SetActive(false);
        }

        isInput = false;
    }

    /// <summary>
    /// Raycasts the event system at the mouse position; any result means the pointer is over a UI
    /// element.
    /// </summary>
    bool CheckTouchUI()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return (results.Count > 0);
    }

    /// <summary>
    /// Includes bonus balls not yet merged by ShotReady.
    /// </summary>
    public int BallCount()
    {
        return ballCount + bonusCount;
    }

    public void SetBallCount(int count)
    {
        ballCount = count;
    }

    /// <summary>
    /// Returns the first pooled ball that is inactive in the hierarchy. Otherwise it instantiates
    /// one under groupBall at ballPosition and adds it to the pool; the caller activates it.
    /// </summary>
    public Ball GetBall()
    {
        Ball result = null;

        for(int i = 0; i < pooledBalls.Count; i++)
        {
            result = pooledBalls[i];

            if(!result.gameObject.activeInHierarchy)
            {
                return result;
            }
        }

        result = Instantiate(prefabBall);
        result.transform.SetParent(groupBall, true);
        result.transform.position = ballPosition;

        pooledBalls.Add(result);

        return result;
    }

    public void AddBall(int count)
    {
        bonusCount += count;
    }

    /// <summary>
    /// Merges bonus balls into ballCount and re-enables aiming, so balls added during a turn count
    /// only from the next shot.
    /// </summary>
    public void ShotReady()
    {
        ballCount += bonusCount;
        bonusCount = 0;

        isReady = true;
    }

    public void ShotLock()
    {
        isReady = false;
    }

    /// <summary>
    /// Stops a returning ball, drops it to 5 units below the stage manager's shooter, and sends it
    /// toward lastPosition. The first pickup of a round fixes lastPosition and shows the mark
    /// there.
    /// </summary>
    public void PickupBall(GameObject ballObject)
    {
        Ball ball = ballObject.GetComponent<Ball>();

        if(ball != null)
        {
            pickupCount++;

            ball.Stop();

            if(stageManager != null && stageManager.shooter != null)
            {
                Vector3 pos = ball.transform.position;
                pos.y = stageManager.shooter.transform.position.y - 5f;

                ball.transform.position = pos;
            }
            
            pickupBalls.Add(ball);

            if(!isPickup)
            {
                lastPosition = ball.transform.position;

                if (ballMark != null)
                {
                    ballMark.transform.position = lastPosition;
                    ballMark.SetActive(true);
                }

                isPickup = true;
            }

            ball.MoveEnd(lastPosition);
        }
    }

    /// <summary>
    /// Ends the round once pickups equal the balls fired, min(ballCount, maxBallCount); with 35
    /// balls and a limit of 20, the twentieth pickup ends it. Pickup state is reset before
    /// PickupEnd starts.
    /// </summary>
    public void PickupCheck()
    {
        if(pickupCount == Mathf.Min(ballCount, maxBallCount))
        {
            isPickup = false;

            pickupBalls.Clear();

            pickupCount = 0;

            StartCoroutine("PickupEnd");
        }
    }

    /// <summary>
    /// Waits until MoveAsync has finished so EndTurn runs only after the cannon has settled.
    /// </summary>
    IEnumerator PickupEnd()
    {
        yield return new WaitWhile(IsMoveCannon);

        if (stageManager != null)
        {
            stageManager.EndTurn();
        }
    }

    /// <summary>
    /// Restarts the move if one is running, so only one MoveAsync drives the position.
    /// </summary>
    public void MoveCannon()
    {
        if (isMoveCannon)
        {
            StopCoroutine("MoveAsync");
        }

        StartCoroutine("MoveAsync");
    }

    public bool IsMoveCannon()
    {
        return isMoveCannon;
    }

    /// <summary>
    /// Waits for the first pickup, then slides the cannon horizontally to lastPosition.x limited to
    /// -124..124. The move takes 0.1 s plus 0.1 s per 288 units of travel, so moving 144 units
    /// takes 0.15 s; y never changes.
    /// </summary>
    IEnumerator MoveAsync()
    {
        isMoveCannon = true;

        while (!isPickup)
        {
            yield return new WaitForEndOfFrame();
        }

        float runningTime = 0;
        float percentage = 0;

        Vector3 position = transform.position;
        Vector3 endPosition = lastPosition;

        if (endPosition.x < 0)
        {
            endPosition.x = Mathf.Max(endPosition.x, -124f);
        }
        else if (endPosition.x > 0)
        {
            endPosition.x = Mathf.Min(endPosition.x, 124f);
        }

        float amount = endPosition.x - position.x;
        float time = 0.1f + 0.1f * (Mathf.Abs(amount) / 288f);

        if (ballMark != null)
        {
            ballMark.SetActive(false);
        }

        if(cannonBody != null)
        {
            cannonBody.localRotation = Quaternion.Euler(Vector3.zero);
        }
        
        // Linear interpolation from the start position; clamping the weight stops overshoot on the
        // last frame, so the cannon lands exactly on the target x.
        while (percentage < 1)
        {
            runningTime += Time.deltaTime;
            percentage = runningTime / time;

            float weight = Mathf.Lerp(0, 1.0f, percentage);

            endPosition = position + Vector3.Lerp(Vector3.zero, Vector3.right * amount, Mathf.Clamp(weight, 0, 1.0f));

            transform.position = endPosition;

            yield return new WaitForEndOfFrame();
        }

        isMoveCannon = false;
    }

    /// <summary>
    /// Clears isReady at once so no second release can fire during the volley, then notifies the
    /// stage manager.
    /// </summary>
    void Shooting()
    {
        isReady = false;

        StartCoroutine("ShotAction", 0.08f);

        if (ballMark != null)
        {
            ballMark.SetActive(false);
        }


        if(stageManager != null)
        {
            stageManager.Shot();
        }

        // Once ballCount reaches 440, reports the platform's achievement id at 100.
        if(ballCount >= 440)
        {
            string achivementId = string.Empty;

            if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                achivementId = "BB.ACHIEVE.05";
            }else
            {
                achivementId = "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID";
            }

            GameManager.Instance.SetAchivement(achivementId, 100);
        }
    }
	
	
    /// <summary>
    /// Fires min(ballCount, maxBallCount) balls spaced by delay. Above the limit, each ball's Init
    /// value is ballCount / maxBallCount, and the first ballCount % maxBallCount balls get one
    /// more, so the values sum to ballCount; with 45 balls and limit 20, five balls get 3 and
    /// fifteen get 2.
    /// </summary>
    IEnumerator ShotAction(float delay)
    {
        int count = Mathf.Min(ballCount, maxBallCount);

        for (int i = 0; i < count; i++)
        {
            Ball ball = GetBall();

            if (ball != null)
            {
                int added = ballCount / maxBallCount;
                int addedIndex = ballCount % maxBallCount;

                ball.gameObject.SetActive(true);
                ball.transform.position = (Vector2)cannonBody.position + Direction * positionOffset;

                // The ball is visible at the muzzle for half the delay before Init launches it.
                yield return new WaitForSeconds(delay/2);

                if (added > 0)
                {
                    if (i < addedIndex)
                    {
                        ball.Init(this, Direction * shotPower, (1 + added));
                    }
                    else
                    {
                        ball.Init(this, Direction * shotPower, added);
                    }
                }
                else
                {
                    ball.Init(this, Direction * shotPower, 1);
                }

                if (cannonRenderer != null)
                {
                    cannonRenderer.sprite = shotSprite;
                }

                if(shotClip != null)
                {
                    SoundManager.Instance.PlaySound(shotClip,0.5f, true);
                }

                yield return new WaitForSeconds(delay/2);
            }

            if (cannonRenderer != null)
            {
                cannonRenderer.sprite = idleSprite;
            }
        }

        if (cannonRenderer != null)
        {
            cannonRenderer.sprite = idleSprite;
        }

        // MoveAsync starts now but holds still until the first ball is picked up.
        MoveCannon();
    }

    /// <summary>
    /// Circle-casts a circle of radius 7 (0.35 * 20) from the cannon plus the body's local offset
    /// along Direction on guideLayer. On a hit, the line and landing mark end where the circle's
    /// center stops; with no hit, both are left as they were.
    /// </summary>
    void DrawLine()
    {
        Vector2 startPosition = transform.position;

        if(cannonBody != null)
        {
            startPosition += (Vector2)cannonBody.localPosition;
        }

        RaycastHit2D hit = Physics2D.CircleCast(startPosition, 0.35f * 20.0f, Direction, guideDistance, guideLayer.value);

        if (hit.collider != null)
        {
            Vector2 endPosition = startPosition + (Direction * hit.distance);

            if (ballMark != null)
            {
                ballMark.SetActive(true);
                ballMark.transform.position = endPosition;
            }

            if (guideLine != null)
            {
                guideLine.enabled = true;
                guideLine.SetPositions(new Vector3[]{ startPosition, endPosition });

                if(isLineAnimation)
                {
                    lineTiling = new Vector2(hit.distance / lineTileSize, 1f);


                    lineOffset -= Vector2.right * lineSpeed * Time.deltaTime;
                    lineOffset.x = lineOffset.x % 1f;

                    guideLine.material.SetTextureScale("_MainTex", lineTiling);
                    guideLine.material.SetTextureOffset("_MainTex", lineOffset);
                }
            }
        }
    }

    /// <summary>
    /// Angle in degrees counterclockwise from +x; Angle2Direction turns such an angle back into a
    /// unit vector.
    /// </summary>
    public float Point2Angle(Vector3 point)
    {
        return Mathf.Atan2(point.y, point.x) * Mathf.Rad2Deg;
    }

    public Vector2 Angle2Direction(float angle)
    {
        return new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
    }
}
