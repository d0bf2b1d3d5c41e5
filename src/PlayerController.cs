/*
 * Drives a side-scrolling runner. FixedUpdate sets a constant horizontal velocity, plus a fixed
 * upward speed while jumpTimeCounter is positive, and Update turns touch and key input into jumps
 * and Spine animation changes. Keeping the button down extends a jump until jumpTimeCounter runs
 * out; an Arctic fox may jump once more in the air, and other air taps are buffered briefly so
 * they fire on landing. Speed rises on a repeating timer up to maxMoveSpeed. On hitting a killbox,
 * the player either breaks an active shield on a spike, is revived once as a Crystal fox through
 * the spirit object, or dies and shows the death screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;
public class PlayerController : MonoBehaviour
{
    public float moveSpeed;
    public float maxMoveSpeed;
    public float speedIncreaseInterval;
    public float speedIncreaseAmount;
    public float jumpForce;
    public float jumpTime;

    /// <summary>
    /// Tracks whether the landing animation is still due after being airborne.
    /// </summary>
    private bool lastFrameGrounded = true;
    private float jumpTimeCounter;
    /// <summary>
    /// Set by Jump and cleared once airborne, so the takeoff frame is not mistaken for a landing.
    /// </summary>
    private bool beganJump;

    private Rigidbody2D myRigidbody;

    public bool grounded;
    public LayerMask whatIsGround;
    public Transform groundCheck;
    public float groundCheckRadius;

    public GameManager theGameManager;
    public AudioSource jumpSound;
    public AudioSource deathSound;

    public Spirit spirit;

    private Vector2 originalPosition;

    private float originalMoveSpeed;

    private SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Buffered jump request from an air tap, honoured on the next grounded frame.
    /// </summary>
    private bool mustJump;
    private bool canDoubleJump;
    private bool doubleJump;
    private bool canRevive;
    private bool revived;

    private Coroutine compensation;
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        originalMoveSpeed = moveSpeed;
        originalPosition = transform.position;
        // IncreaseSpeed first runs one interval after start and then once every interval.
        InvokeRepeating("IncreaseSpeed",speedIncreaseInterval,speedIncreaseInterval);

        canDoubleJump = theGameManager.foxType == FoxType.Arctic;
        canRevive = theGameManager.foxType == FoxType.Crystal;
        skeletonAnimation.state.SetAnimation(0, "Run", true);

    }

    void FixedUpdate()
    {
        // grounded is sampled on the physics step, while Update reads it.
        grounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsGround);
        // A positive jumpTimeCounter overrides vertical velocity with jumpForce; otherwise the
        // velocity from gravity is kept.
        myRigidbody.velocity = new Vector2(moveSpeed, jumpTimeCounter > 0 ? jumpForce : myRigidbody.velocity.y);
    }

    void Update()
    {
        // A tap is a touch that began this frame and is not over a UI element; held input comes
        // only from Space or the mouse button.
        var tap = Input.touchCount switch{
            > 0 when Input.GetTouch(0).phase == TouchPhase.Began => !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId),
            _ => false
        };
        var hold = Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0);
        if (grounded)
        {
            // Touching the ground restores the air jump.
            doubleJump = false;
            // jumpTimeCounter is not decremented while grounded, so upward velocity continues
            // until the player leaves the ground.
            if (mustJump || tap)
            {
                Jump();
                skeletonAnimation.state.SetAnimation(0, "takeoff", false);
                skeletonAnimation.state.AddAnimation(0, "Jump", true,0);
                hold = true;
            }
            else if (!beganJump && !lastFrameGrounded)
            {
                // Runs once per landing; it is skipped on the frame a jump starts, before the
                // player has left the ground.
                skeletonAnimation.state.SetAnimation(0, "landing", false);
                skeletonAnimation.state.AddAnimation(0, "Run", true, 0);
                lastFrameGrounded = true;
            }
        }
        else
        {
            lastFrameGrounded = false;
            beganJump = false;
            // Releasing ends the rise at once, while holding lets it last up to jumpTime seconds.
            if (hold)
            {
                jumpTimeCounter -= Time.deltaTime;
            }
            else
            {
                jumpTimeCounter = 0;
            }

            if (jumpTimeCounter <= 0)
            {
                // Covers leaving a ledge without jumping, which would otherwise keep the run loop
                // playing in the air.
                if (skeletonAnimation.AnimationName == "Run")
                {
                    skeletonAnimation.state.SetAnimation(0, "Jump", true);
                }
                if (tap)
                {
                    if (canDoubleJump && !doubleJump)
                    {
                        Jump();
                        doubleJump = true;
                        skeletonAnimation.state.SetAnimation(0, "Jump", true);
                    }
                    else
                    {
                        // Restarting the coroutine gives each tap a fresh 0.2-second window, so an
                        // earlier window cannot clear the new request.
                        if (compensation != null)
                        {
                            StopCoroutine(compensation);
                        }

                        compensation = StartCoroutine(JumpCompensation());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a jump by arming jumpTimeCounter for FixedUpdate and clearing any buffered request.
    /// </summary>
    void Jump()
    {
        mustJump = false;
        beganJump = true;
        jumpTimeCounter = jumpTime;
        if (theGameManager.soundEnabled)
        {
            jumpSound.Play();
        }
    }

    public void ResetGame()
    {
        transform.position = originalPosition;
        // Cancelling first keeps a single speed timer and restarts its interval.
        CancelInvoke("IncreaseSpeed");
        moveSpeed = originalMoveSpeed;
        InvokeRepeating("IncreaseSpeed",speedIncreaseInterval,speedIncreaseInterval);
        skeletonAnimation.state.SetAnimation(0, "Run", true);
        beganJump = false;
        mustJump = false;
        doubleJump = false;
        lastFrameGrounded = true;
        grounded = true;
        // The revive path sets revived back to true after calling this.
        revived = false;
        
        gameObject.SetActive(true);
        spirit.gameObject.SetActive(false);
        
    }
    
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "killbox")
        {
            // Spike killboxes are recognised by name, and a shield only absorbs those.
            PowerupManager powerupManager = theGameManager.powerupManager;
            if(powerupManager.IsShieldActive() && other.gameObject.name.Contains("spike")) 
            {
                FindObjectOfType<AchievementManager>().spikesDestroyed += 1;
                other.gameObject.SetActive(false);
                powerupManager.BreakShield();
            }
            else if(canRevive && !revived)
            {
                // The target and the death position are read before ResetGame moves the player
                // back to its start.
                var reviveTarget = calculateRevivePosition();
                var pos = (Vector2)transform.position;
                ResetGame();
                FindObjectOfType<ScoreManager>().ResetScoreIncrease();
                // Must follow ResetGame, which clears revived.
                revived = true;
                spirit.target = reviveTarget;
                spirit.transform.position = pos;
                spirit.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
            else
            {
                if (theGameManager.soundEnabled)
                {
                    deathSound.Play();
                }
                theGameManager.theDeathScreen.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For example, with speed 10, step 0.5 and max 12, the speed goes 10.5, 11, 11.5, 12 and then
    /// stays at 12.
    /// </summary>
    private void IncreaseSpeed()
    {
        moveSpeed += speedIncreaseAmount;
        if (moveSpeed > maxMoveSpeed)
        {
            moveSpeed = maxMoveSpeed;
        }
    }


    /// <summary>
    /// Picks the ledge nearest the player among platforms whose name lacks "small", skipping any
    /// ledge with a spike killbox within 8 units; returns Vector2.zero when none qualifies.
    /// </summary>
    private Vector2 calculateRevivePosition()
    {
        GameObject[] platforms = GameObject.FindGameObjectsWithTag("platform");
        GameObject[] killboxes = GameObject.FindGameObjectsWithTag("killbox");
        
        Vector2 nearestSafeLedge = Vector2.zero;
        float distanceToNearestLedge = float.MaxValue;

        foreach (GameObject platform in platforms)
        {
            if (!platform.gameObject.name.ToLower().Contains("small"))
            {
                Collider2D col = platform.GetComponent<BoxCollider2D>();
                Bounds bounds = col.bounds;
                // The ledge is 0.5 in from the left edge, on the top surface: a platform at (20,
                // 0) with bounds 10 by 2 gives (15.5, 1).
                Vector2 ledge = new Vector2(platform.transform.position.x - (bounds.size.x / 2) + .5f, platform.transform.position.y + (bounds.size.y / 2));
                float distance = Vector2.Distance(transform.position, ledge);
                var spikeTooClose = false;
                foreach (GameObject killbox in killboxes)
                {
                    if (killbox.gameObject.name.ToLower().Contains("spike") && Vector2.Distance(killbox.transform.position, ledge) < 8f)
                    {
                        spikeTooClose = true;
                        break;
                    }
                }

                if (!spikeTooClose && distance < distanceToNearestLedge)
                {
                    distanceToNearestLedge = distance;
                    nearestSafeLedge = ledge;
                }
            }
        }

        return nearestSafeLedge;
    }

    /// <summary>
    /// Editor preview of the revive target, shown only while a revive is still available.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!canRevive || revived) return;
        Gizmos.color = Color.blue;
        Vector2 closestLedge = calculateRevivePosition();
        Gizmos.DrawCube(closestLedge, new Vector3(1, 1, 1));
        Gizmos.DrawLine(transform.position, closestLedge);
    }

    /// <summary>
    /// Keeps a buffered jump request alive for 0.2 seconds.
    /// </summary>
    private System.Collections.IEnumerator JumpCompensation()
    {
        mustJump = true;
        yield return new WaitForSeconds(.2f);
        mustJump = false;
    }
}
