/*
 * Drives a 2D player character that walks, jumps, climbs ladders, casts bolts and rides or
 * commands a golem. Update only latches one-shot presses. FixedUpdate reads the axes, builds a
 * velocity with smoothing and custom gravity, and writes it to the Rigidbody2D. It then handles
 * mounting, spells, golem teleport and sit toggles, and clears the latches. Trigger and collision
 * callbacks set onGround, hasJumped and onLadder, which the next FixedUpdate uses to choose
 * between jumping, falling and ladder behaviour. Mounting runs through MountGolem and the
 * RideGolem coroutine, after which Riding pins the player to the golem each step until StopRiding
 * is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D rb2d;
    /// <summary>
    /// maxYSpeed caps falling speed and speed scales the horizontal target; the axis fields and
    /// rTrigger are overwritten from raw input on every physics step.
    /// </summary>
    public float maxYSpeed, maxXSpeed, speed, moveHori, moveVert, ltsHori, ltsVert, rTrigger;
    public float gravity, jumpVel;
    private float velXSmoothing;
    /// <summary>
    /// Built up across physics steps and copied to rb2d.velocity; y keeps its value between steps,
    /// so gravity accumulates in it.
    /// </summary>
    public Vector3 velocity;

    public Animator anim;

    public bool IsConnected;
    /// <summary>
    /// onGround, hasJumped and onLadder come from the collision and trigger callbacks; playerUse is
    /// false while mounted, which skips all walking, jumping and spell input.
    /// </summary>
    public bool onGround, hasJumped, playerUse, pFacingRight, isRiding, onLadder, telePress, sitPress, mounted;
    /// <summary>
    /// Blocks a second bolt until SpawnMagicBolt's delay ends and clears it.
    /// </summary>
    private bool shot;
    // Presses caught once a frame in Update, for the next FixedUpdate to handle once: a frame may
    // hold no physics step or several.
    private bool xDown, bButtonDown, cDown, zDown, xButtonDown, aDown, yButtonUp;

    public GameObject MagicBolt, Golem;
    private CameraBehaviour cb;
    [SerializeField] private GolemController gc;
    private SpriteRenderer sr;
    private AudioManager am;
    public AudioClip jumpSfx, walkingSfx, boltSfx;
    /// <summary>
    /// Replaced in Start by the spell clip's length; half of it is the bolt's spawn delay.
    /// </summary>
    private float fireDelay = 1f;
    private float golemX, golemY, dist;
    private Vector3 ridingPos;
    private Vector2 kbInput, jsInput;

    public float distaway = 0f;

    /// <summary>
    /// Start turns jump height and time-to-apex into gravity and jump velocity.
    /// </summary>
    private float jumpHeight = 3.25f;
    private float timeToJumpApex = 0.325f;
    private float accelerationTimeAirborne = 0.2f;
    private float accelerationTimeGrounded = 0.1f;

    private string[] joystickNames;

    // Start is called before the first frame update
    void Start()
    {
        playerUse = true;
        pFacingRight = true;
        isRiding = false;
        onLadder = false;
        telePress = false;
        sitPress = false;
        shot = false;
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        Golem = GameObject.Find("Golem");
        gc = Golem.GetComponent<GolemController>();
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        cb = Camera.main.GetComponent<CameraBehaviour>();
        am = FindObjectOfType<AudioManager>();
        golemX = Golem.transform.position.x;
        golemY = Golem.transform.position.y;
        // With height 3.25 and apex time 0.325 s, gravity = -(2*3.25)/0.325² ≈ -61.5 units/s² and
        // jumpVel = 61.5*0.325 = 20 units/s, so a jump rises 3.25 units in 0.325 s.
        gravity = -(2 * jumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        jumpVel = Mathf.Abs(gravity) * timeToJumpApex;
        // If the controller has no clip of this name, GetAnimDuration returns 0 and bolts spawn
        // with no delay.
        fireDelay = GetAnimDuration("WitchSpellAnim");
    }

    void Update()
    {
        // |= keeps a press from any frame until FixedUpdate consumes it; plain assignment would
        // let a later frame's false overwrite it before a physics step ran.
        xDown |= Input.GetKeyDown(KeyCode.X);
        bButtonDown |= Input.GetButtonDown("BButton");
        cDown |= Input.GetKeyDown(KeyCode.C);
        zDown |= Input.GetKeyDown(KeyCode.Z);
        xButtonDown |= Input.GetButtonDown("XButton");
        aDown |= Input.GetKeyDown(KeyCode.A);
        yButtonUp |= Input.GetButtonUp("YButton");
    }

    void FixedUpdate()
    {
        // Re-read each step, so plugging or unplugging a pad switches the input source.
        joystickNames = Input.GetJoystickNames();

        moveHori = Input.GetAxisRaw("Horizontal");
        moveVert = Input.GetAxisRaw("Vertical");
        ltsHori = Input.GetAxisRaw("LeftJoystickHorizontal");
        ltsVert = Input.GetAxisRaw("LeftJoystickVertical");
        rTrigger = Input.GetAxisRaw("RightTrigger");

        golemX = Golem.transform.position.x;
        golemY = Golem.transform.position.y;
        // Half-width of the box around the golem in which the player can mount.
        dist = 1.5f;

        //*NEW MOVEMENT
        if (playerUse)
        {
            if (!isRiding)
            {
                //*Flip the player according to movement
                if (Mathf.Abs(ltsHori) > 0)
                {
                    // Stick is checked first and keyboard second, so the keyboard direction wins
                    // when both are active in one step.
                    PlayerFlip(ltsHori);
                }
                if (Mathf.Abs(moveHori) > 0)
                {
                    PlayerFlip(moveHori);
                }

                //*Smooth movement up to max
                if (System.Array.Exists(joystickNames, name => name != ""))
                {
                    jsInput = new Vector2(ltsHori, ltsVert);
                    float targetVel = jsInput.x * speed;
                    // SmoothDamp eases velocity.x toward input*speed in roughly 0.1 s on the
                    // ground or 0.2 s airborne; velXSmoothing carries the damping rate between
                    // steps.
                    velocity.x = Mathf.SmoothDamp(velocity.x, targetVel, ref velXSmoothing, (onGround) ? accelerationTimeGrounded : accelerationTimeAirborne);
                }
                else
                {
                    kbInput = new Vector2(moveHori, moveVert);
                    float targetVel = kbInput.x * speed;
                    velocity.x = Mathf.SmoothDamp(velocity.x, targetVel, ref velXSmoothing, (onGround) ? accelerationTimeGrounded : accelerationTimeAirborne);
                }

                //*Jump
                if (onGround && !onLadder)
                {
                    // These are held checks, so holding jump relaunches as soon as onGround
                    // becomes true again.
                    if (Input.GetKey(KeyCode.Space))
                    {
                        PlayerJump();
                    }
                    else if (Input.GetButton("AButton"))
                    {
                        PlayerJump();
                    }
                }
                else if (!onGround && !onLadder && hasJumped)
                {
                    velocity.y += gravity * Time.deltaTime;
                }
                else if (!onGround && onLadder && hasJumped)
                {
                    // On a ladder, vertical velocity is zeroed each step, so the player hangs in
                    // place.
                    velocity = new Vector2(velocity.x, 0);
                }

                //*Move player
                rb2d.velocity = velocity;

                //*Check distance between the Player and Golem
                if (transform.position.x >= golemX - dist && transform.position.x <= golemX + dist && transform.position.y >= golemY - dist && transform.position.y <= golemY)
                {
                    if (playerUse && xDown ||
                    playerUse && bButtonDown)
                    {
                        // Either the X key or the B button mounts; zeroing velocity stops drift
                        // while RideGolem runs.
                        rb2d.velocity = Vector2.zero;
                        MountGolem();
                    }
                }

                //*Quick Spell :C
                if (!shot)
                {
                    if (cDown)
                    {
                        shot = true;
                        StartCoroutine(SpawnMagicBolt());
                    }
                    else if (rTrigger == 1f)
                    {
                        shot = true;
                        StartCoroutine(SpawnMagicBolt());
                    }
                }



                //*Use golem ability
                if (!telePress && !sitPress)
                {
                    if (zDown)
                    {
                        telePress = true;
                        anim.SetTrigger("castSpell");
                        StartCoroutine(DelayTeleport());
                    }
                    else if (xButtonDown)
                    {
                        if (!gc.Sit)
                        {
                            telePress = true;
                            anim.SetTrigger("castSpell");
                            StartCoroutine(DelayTeleport());
                        }
                        else if (gc.Sit)
                        {
                            gc.Sit = false;
                            StartCoroutine(gc.SitCommand());
                            telePress = true;
                            anim.SetTrigger("castSpell");
                            StartCoroutine(DelayTeleport());
                            gc.Sit = false;
                        }
                    }
                }
            }
            //*This piece of code includes both while riding and not (waiting/following)
            if (aDown && !telePress && !sitPress && !mounted)
            {
                sitPress = true;
                if (!gc.Sit)
                {
                    gc.Sit = true;
                    StartCoroutine(gc.SitCommand());
                }
                else if (gc.Sit)
                {
                    gc.Sit = false;
                    StartCoroutine(gc.SitCommand());
                }
            }
            else if (yButtonUp)
            {
                sitPress = true;
                if (!gc.Sit)
                {
                    gc.Sit = true;
                    StartCoroutine(gc.SitCommand());
                }
                else
                {
                    gc.Sit = false;
                    StartCoroutine(gc.SitCommand());
                }
            }
        }

        //*Limit Y Velocity
        if (velocity.y <= -maxYSpeed)
        {
            velocity = new Vector2(velocity.x, -maxYSpeed);
        }

        //*Check if player is riding golem
        if (isRiding)
        {
            Riding();
        }

        //*Continue animation and change direction
        if (Mathf.Abs(moveHori) > 0)
        {
            anim.SetFloat("speed", moveHori);
        }
        else if (Mathf.Abs(ltsHori) > 0)
        {
            anim.SetFloat("speed", ltsHori);
        }
        else
        {
            moveHori = 0;
            ltsHori = 0;
            anim.SetFloat("speed", moveHori);
            anim.SetFloat("speed", ltsHori);
        }
        anim.SetBool("onGround", onGround);
        anim.SetBool("hasJumped", hasJumped);
        anim.SetBool("facingRight", pFacingRight);
        anim.SetBool("playerUse", playerUse);
        // Clearing the latches ensures each press is handled in only one physics step.
        xDown = bButtonDown = cDown = zDown = xButtonDown = aDown = yButtonUp = false;

    }

    /// <summary>
    /// Plays the sound and cast animation, then spawns the bolt at the player's position halfway
    /// through the spell clip, resets the animator and allows the next shot.
    /// </summary>
    IEnumerator SpawnMagicBolt()
    {
        am.PlayOneShot(boltSfx);
        anim.SetTrigger("castSpell");
        yield return new WaitForSeconds(fireDelay / 2);
        Instantiate(MagicBolt, gameObject.transform.position, Quaternion.identity);
        anim.SetTrigger("reset");
        shot = false;
    }

    /// <summary>
    /// The golem teleports halfway through the cast, for example 0.25 s into a 0.5 s teleport clip.
    /// </summary>
    IEnumerator DelayTeleport()
    {
        yield return new WaitForSeconds(GetAnimDuration("GolemTeleAnim") / 2);
        anim.SetTrigger("reset");
        gc.TeleportToPlayer(transform.position);
    }

    /// <summary>
    /// mounted is set even if the height check fails; from FixedUpdate the mount box already
    /// guarantees y &lt;= golemY. Control is removed, x is aligned to the golem and RideGolem
    /// starts.
    /// </summary>
    private void MountGolem()
    {
        mounted = true;
        if (transform.position.y <= golemY)
        {
            rb2d.velocity = Vector2.zero;
            playerUse = false;
            transform.position = new Vector2(golemX, transform.position.y);
            StartCoroutine(RideGolem());
        }
    }

    /// <summary>
    /// The climb animation plays only when the golem's "Top" child is at or above the player's
    /// "PlayerFeet" child, and the wait is 0.1 s shorter than that clip. Afterwards the player
    /// snaps to "ClimbPoint", golemUse hands control to the golem, and facing is copied from it.
    /// </summary>
    IEnumerator RideGolem()
    {

        Transform GolemHat = Golem.transform.Find("Top");
        Transform PlayerFeet = transform.Find("PlayerFeet");

        //*If the player is high above golem, play animation.
        if (GolemHat.transform.position.y >= PlayerFeet.transform.position.y)
        {
            float dur = GetAnimDuration("ClimbOntoGolem");
            anim.Play("ClimbOntoGolem");
            if (am != null)
            {
                am.PlayOneShot(walkingSfx);
            }
            yield return new WaitForSeconds(dur - 0.1f);
        }

        transform.position = Golem.gameObject.GetComponent<Transform>().Find("ClimbPoint").transform.position;
        anim.Play("WitchSitAnim");
        isRiding = true;
        gc.golemUse = true;
        //*Change player direction if it's different from golem
        if (pFacingRight != gc.gFacingRight)
        {
            pFacingRight = gc.gFacingRight;
            sr.flipX = !pFacingRight;
        }
        yield return 0;
    }

    /// <summary>
    /// Called every FixedUpdate while isRiding, so the player follows ClimbPoint as the golem
    /// moves.
    /// </summary>
    private void Riding()
    {
        //*Fix player height so that it doesn't fall off
        onGround = true;
        transform.position = Golem.gameObject.GetComponent<Transform>().Find("ClimbPoint").transform.position;
    }

    /// <summary>
    /// Called from PlayerStats when the player is hurt; it gives input back to the player and takes
    /// it from the golem, and clearing isRiding stops Riding's snapping.
    /// </summary>
    public void StopRiding()
    {
        mounted = false;
        isRiding = false;
        playerUse = true;
        gc.golemUse = false;
    }

    /// <summary>
    /// Zero input leaves facing unchanged; flipX is always the inverse of pFacingRight.
    /// </summary>
    public void PlayerFlip(float horizontal)
    {
        if (horizontal > 0 && !pFacingRight)
        {
            pFacingRight = true;
            sr.flipX = false;
        }
        else if (horizontal < 0 && pFacingRight)
        {
            pFacingRight = false;
            sr.flipX = true;
        }
    }

    /// <summary>
    /// Sets upward velocity to jumpVel (20 with the defaults) and marks the player airborne so
    /// FixedUpdate starts adding gravity.
    /// </summary>
    public void PlayerJump()
    {
        am.PlayOneShot(jumpSfx);
        velocity.y = jumpVel;
        onGround = false;
        hasJumped = true;
    }

    /// <summary>
    /// Scans the controller's clips by name and returns the length in seconds of the last match, or
    /// 0 if none matches.
    /// </summary>
    public float GetAnimDuration(string animName)
    {
        float time = 0;
        RuntimeAnimatorController ac = anim.runtimeAnimatorController;
        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            if (ac.animationClips[i].name == animName)
            {
                time = ac.animationClips[i].length;
            }
        }
        return time;
    }

    /// <summary>
    /// Entering a ladder stops all motion and sets hasJumped, so FixedUpdate takes the ladder
    /// branch that keeps vertical velocity at zero.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ladder")
        {
            velocity = Vector3.zero;
            onLadder = true;
            onGround = false;
            hasJumped = true;
            rb2d.velocity = velocity;
        }
    }

    /// <summary>
    /// Runs for each overlapping trigger on every physics step. Camera boxes push the camera only
    /// while not riding, and any trigger not tagged Ground adds another gravity increment on top of
    /// FixedUpdate's while hasJumped is set.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "CamYTBox" && !isRiding)
        {
            cb.PMoveCameraUp();
        }
        if (collision.gameObject.tag == "CamYBBox" && !isRiding)
        {
            cb.PMoveCameraDown();
        }
        if (collision.gameObject.tag == "CamXRBox" && !isRiding)
        {
            cb.PMoveCameraRight();
        }
        if (collision.gameObject.tag == "CamXLBox" && !isRiding)
        {
            cb.PMoveCameraLeft();
        }
        if (collision.gameObject.tag != "Ground" && hasJumped)
        {
            velocity.y += gravity * Time.deltaTime;
        }
    }

    /// <summary>
    /// Clearing hasJumped means no gravity is applied until a jump or a collision exit sets it
    /// again.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ladder")
        {
            onLadder = false;
            hasJumped = false;
        }
    }

    /// <summary>
    /// Touching the "Slip" object pulls the player down. While airborne, only a contact tagged
    /// Ground or Golem zeroes vertical speed and lands the player; other contacts keep it falling.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.name == "Slip")
        {
            velocity.y += gravity * Time.deltaTime;
        }
        if (!onGround)
        {
            hasJumped = true;
            onGround = false;
            if (col.gameObject.tag == "Ground" || col.gameObject.tag == "Golem")
            {
                velocity.y = 0;
                hasJumped = false;
                onGround = true;
            }
        }
    }

    /// <summary>
    /// Leaving any collider, walls included, marks the player airborne, so gravity applies from the
    /// next step.
    /// </summary>
    void OnCollisionExit2D(Collision2D col)
    {
        onGround = false;
        hasJumped = true;
    }
}
