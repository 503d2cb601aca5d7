using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI = UnityEngine.UI;

/// <summary>
/// Companion that walks after the player while idle, moves from player input while golemUse is set,
/// and can sit, stand and teleport. Sitting lowers named child objects, so every sit must be
/// matched by a stand.
/// </summary>
public class GolemController : MonoBehaviour
{
    public float maxSpeed;
    public float speed;
    public float ltsHori;
    public float rtsHori;
    private string[] joystickNames;
    private float playerPosX;
    private float golemX;
    public float distaway;
    private float velXSmoothing;
    private float horizontal;
    public float gravity;

    public bool gFacingRight;
    public bool golemUse;
    public bool Sit;
    public bool CanSmash;
    public bool onGround;

    CameraBehaviour cb;
    GameObject player;
    PlayerController pc;
    private Rigidbody2D pRb2d;
    public Rigidbody2D gRb2d;
    public Animator anim;
    SpriteRenderer sr;
    private bool isWalking;
    private bool isPunching;
    private bool isPushing;
    // Presses caught once a frame in Update, for the next FixedUpdate to handle once: a frame may
    // hold no physics step or several.
    private bool aDown, yButtonDown, dismountDown;

    Camera cam;

    float accelerationOnGround = 0.1f;

    //vector variables
    Vector3 velocity;
    Vector2 kbInput;
    Vector2 jsInput;

    AudioManager am;
    public AudioClip sitSfx;
    public AudioClip teleSfx;

    private void Start()
    {
        gFacingRight = true;
        golemUse = false;
        Sit = false;
        CanSmash = false;
        onGround = true;

        isWalking = false;

        //find player object
        player = GameObject.Find("Player");
        pc = player.GetComponent<PlayerController>();

        //access golem animator component
        anim = GetComponent<Animator>();

        //access Sprite Renderer component
        sr = GetComponent<SpriteRenderer>();

        //access player rigidbody
        pRb2d = GameObject.Find("Player").GetComponent<Rigidbody2D>();

        //access golem rigidbody
        gRb2d = gameObject.GetComponent<Rigidbody2D>();

        //access main camera
        cam = Camera.main;
        cb = Camera.main.GetComponent<CameraBehaviour>();

        //initialise properties
        maxSpeed = 4.0f;

        //get controller values
        joystickNames = Input.GetJoystickNames();

        //get audio manager object
        am = FindObjectOfType<AudioManager>();

    }

    private void Update()
    {
        aDown |= Input.GetKeyDown(KeyCode.A);
        yButtonDown |= Input.GetButtonDown("YButton");
        dismountDown |= Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("AButton");
    }

    private void FixedUpdate()
    {
        //get horizontal input
        horizontal = Input.GetAxisRaw("Horizontal");
        ltsHori = Input.GetAxisRaw("LeftJoystickHorizontal");

        // Runs every step, even while ridden, so facing is also corrected against the player's
        // position.
        FollowingFlip();

        //check if golem is being controlled
        if (!golemUse && !Sit) Followplayer(); //if golem is idle and not being used, follow player
        if (golemUse)
        {
            #region checkinput
            // Keyboard is checked before the Y button, so pressing both in one step toggles Sit
            // only once. Sit is flipped before SitCommand starts because that coroutine branches
            // on the new value.
            if ((aDown) && pc.mounted == false)
            {
                if (Sit == false)
                {
                    Sit = true;
                    StartCoroutine(SitCommand());

                }
                else
                {
                    Sit = false;
                    StartCoroutine(SitCommand());
                }
            }
            //same for the controller Y button
            else if ((yButtonDown) && pc.mounted == false)
            {
                if (Sit == false)
                {
                    Sit = true;
                    StartCoroutine(SitCommand());

                }
                else
                {
                    Sit = false;
                    StartCoroutine(SitCommand());
                }
            }

            //golem/player dismount
            if (golemUse)
            {
                if (dismountDown)
                {
                    DismountGolem();
                }
            }
            #endregion

            if (Sit == false)
            {
                if ((Mathf.Abs(horizontal) > 0))
                {
                    Flip(horizontal);
                    pc.PlayerFlip(pc.moveHori);
                }
                else if ((Mathf.Abs(ltsHori) > 0))
                {
                    Flip(pc.ltsHori);
                    pc.PlayerFlip(pc.ltsHori);
                }

                // The joystick list is read once in Start. If any controller was connected then,
                // only stick input moves the golem and the keyboard axis is ignored for speed.
                if (System.Array.Exists(joystickNames, name => name != ""))
                {
                    jsInput = new Vector2(ltsHori, 0);
                    float targetVelocityX = jsInput.x * speed;
                    // Eases toward the target over about 0.1 s. With speed 4 and the stick fully
                    // right, the target is 4 units per second.
                    velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velXSmoothing, (accelerationOnGround));
                }
                else
                {
                    //move with keyboard input
                    kbInput = new Vector2(horizontal, 0);
                    float targetVelocityX = kbInput.x * speed;
                    velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velXSmoothing, (accelerationOnGround));
                }

                //if not on ground, apply gravity
                if (onGround == false)
                {
                    // Inside FixedUpdate, Time.deltaTime is the fixed step. With gravity 20 and a
                    // 0.02 s step, the fall speed grows by 0.4 each step.
                    velocity.y -= gravity * Time.deltaTime;
                }
                else if (onGround == true)
                {
                    //stop vertical movement when on ground
                    velocity.y = 0;
                }

                // The whole velocity is written, so the golem's vertical motion comes only from
                // the velocity.y kept above.
                gRb2d.velocity = velocity;

                //check which direction golem is walking (if at all) - for animation

                if ((horizontal != 0) || (ltsHori != 0))
                {
                    isWalking = true;
                }
                else
                {
                    isWalking = false;
                }
            }
        }
        //set parameters
        anim.SetBool("isWalking", isWalking);
        // Set every step in all modes, so Followplayer's isWalking also drives the animation.
        anim.SetBool("isSitting", Sit);
        aDown = yButtonDown = dismountDown = false;

    }

    /// <summary>
    /// The 2-unit dead zone keeps the sprite from flipping back and forth while the golem is near
    /// the player. Inside it, the last facing is kept.
    /// </summary>
    private void FollowingFlip()
    {
        if (Sit == false)
        {
            //automatically face player direction when golem is following
            if (transform.position.x > player.transform.position.x + 2)
            {
                sr.flipX = true;
                gFacingRight = false;
            }
            else if (transform.position.x < player.transform.position.x - 2)
            {
                sr.flipX = false;
                gFacingRight = true;
            }
        }
    }

    private void Flip(float horizontal)
    {
        //flip sprite facing when player swaps directions
        if (horizontal > 0 && !gFacingRight)
        {
            gFacingRight = true;
            sr.flipX = false;
        }
        else if (horizontal < 0 && gFacingRight)
        {
            gFacingRight = false;
            sr.flipX = true;
        }
    }

    /// <summary>
    /// Hands control back to the player. With golemUse cleared, the next step resumes following
    /// unless the golem is sitting.
    /// </summary>
    private void DismountGolem()
    {
        //dismount golem
        pc.mounted = false;
        pc.isRiding = false;
        pc.playerUse = true;
        golemUse = false; //set golem to idle and not in use
        pRb2d.AddForce(new Vector2(0, 0.5f)); //appy vertical force on dismount
        pc.anim.Play("WitchIdleAnim"); //start idle animation on player

    }

    /// <summary>
    /// Moves the transform directly on x only, keeping the golem's own y and z. The 2.5 threshold
    /// is wider than the 2-unit facing dead zone. With speed 4 and a 0.02 s step, it moves 0.08
    /// units per step.
    /// </summary>
    private void Followplayer()
    {
        //check offset position
        float distance = transform.position.x - player.transform.position.x;
        Vector3 followplayer = new Vector3(player.transform.position.x, transform.position.y, transform.position.z);

        if ((distance > 2.5f || distance < -2.5f) && Sit == false)
        {
            //if not sitting, move towards player position
            transform.position = Vector3.MoveTowards(transform.position, followplayer, speed * Time.deltaTime);
            isWalking = true;
        }
        else
        {
            isWalking = false;
        }

    }

    /// <summary>
    /// Shifts the children "Top", "ClimbPoint" and "GolemBody" by 0.8 down when sitting and up when
    /// standing. The change is relative, so calls must alternate or the children drift. A missing
    /// child makes transform.Find return null and the GetComponent call throw.
    /// </summary>
    public IEnumerator SitCommand()
    {
        //access components
        Transform GolemHat = transform.Find("Top").GetComponent<Transform>();
        Transform ClimbPoint = transform.Find("ClimbPoint").GetComponent<Transform>();
        Transform GolemBody = transform.Find("GolemBody").GetComponent<Transform>();

        float sitDist = 0.8f;

        if (Sit == true)
        {
            GolemHat.transform.position = new Vector3(GolemHat.transform.position.x, GolemHat.transform.position.y - sitDist, GolemHat.transform.position.z);
            ClimbPoint.transform.position = new Vector3(ClimbPoint.transform.position.x, ClimbPoint.transform.position.y - sitDist, ClimbPoint.transform.position.z);
            GolemBody.transform.position = new Vector3(GolemBody.transform.position.x, GolemBody.transform.position.y - sitDist, GolemBody.transform.position.z);
            anim.Play("GolemSitAnim");
            StartCoroutine(DelayScreenShake());
            
        }
        else if (Sit == false)
        {
            GolemHat.transform.position = new Vector3(GolemHat.transform.position.x, GolemHat.transform.position.y + sitDist, GolemHat.transform.position.z);
            ClimbPoint.transform.position = new Vector3(ClimbPoint.transform.position.x, ClimbPoint.transform.position.y + sitDist, ClimbPoint.transform.position.z);
            GolemBody.transform.position = new Vector3(GolemBody.transform.position.x, GolemBody.transform.position.y + sitDist, GolemBody.transform.position.z);
            anim.SetBool("isSitting", Sit);
        }
        // Clears the player's sit request once the pose has changed.
        pc.sitPress = false;

        yield return 0;
    }

    public IEnumerator DelayScreenShake()
    {
        //after animation, shake the camera
        float sitDuration = GetAnimDuration("GolemSitAnim") - 0.5f;
        yield return new WaitForSeconds(sitDuration);
        am.PlayOneShot(sitSfx);
        cam.GetComponent<CameraShake>().shake = true;

        yield return 0;
    }

    public void TeleportToPlayer(Vector3 playerPos)
    {
        //start the teleport coroutine
        StartCoroutine(Teleport(playerPos));
    }

    /// <summary>
    /// When sitting, the golem stands first so the children are raised again. It then lands 0.5
    /// above the target instead of 0.25. The move happens at once, while the clip plays afterwards.
    /// </summary>
    private IEnumerator Teleport(Vector3 playerPos)
    {
        if(Sit == true)
        {
            Sit = false;
            StartCoroutine(SitCommand());

            am.PlayOneShot(teleSfx);
            //offset position towards the golem's head
            playerPos.y += 0.5f;

            //get animation time of teleport
            float animTime = GetAnimDuration("GolemTeleAnim");

            //play teleport animation
            anim.SetTrigger("teleTrigger");

            //teleport
            transform.position = playerPos;

            //wait for teleport to finish
            yield return new WaitForSeconds(animTime);

            //get back to idle
            anim.SetTrigger("finish");

            Sit = false;

            // The player's teleport request stays set for the whole animation and is cleared only
            // here.
            pc.telePress = false;

            yield return 0;
        }else if(Sit == false)
        {
            am.PlayOneShot(teleSfx);
            playerPos.y += 0.25f;

            //get animation time of teleport
            float animTime = GetAnimDuration("GolemTeleAnim");

            //play teleport animation
            anim.SetTrigger("teleTrigger");

            //teleport
            transform.position = playerPos;

            //wait for teleport to finish
            yield return new WaitForSeconds(animTime);

            //get back to idle
            anim.SetTrigger("finish");

            Sit = false;

            pc.telePress = false;

            yield return 0;
        }

    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            //if golem collides with ground, stop vertical motion
            velocity.y = 0;
            onGround = true;
        }
        if (onGround == false)
        {
            //if golem is not colliding with ground, set flag as airborne
            onGround = false;
        }
    }

    /// <summary>
    /// With several ground colliders, leaving one clears onGround until the next OnCollisionStay2D
    /// with another sets it again.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            //if golem stops colliding with ground, set flag as airborne
            onGround = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Pit" && Sit == false)
        {
            // Sit is set before SitCommand so it takes the lowering branch; a golem already
            // sitting is not lowered again.
            Sit = true;
            StartCoroutine(SitCommand());
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "CamYBBox")
        {
            if (golemUse)
            {
                cb.GMoveCameraDown();
            }
        }
    }

    /// <summary>
    /// Searches every clip in the controller and returns the length in seconds of the last one with
    /// that name. Returns 0 if none matches.
    /// </summary>
    public float GetAnimDuration(string animName)
    {
        float duration = 0;
        
        RuntimeAnimatorController ac = anim.runtimeAnimatorController; //Get Animator controller
        for (int i = 0; i < ac.animationClips.Length; i++) //For all animations
        {
            if (ac.animationClips[i].name == animName) //If it has the same name as your clip
            {
                duration = ac.animationClips[i].length;
            }
        }

        return duration;
    }
}
