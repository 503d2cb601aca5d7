using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Player ladder climbing: removes gravity inside "Ladder" triggers and moves the player by
/// vertical input.
/// </summary>
public class ObjectInteractor : MonoBehaviour {
	// Bool that will be reference for animator (Climbing)
	public bool isClimbing;
	public bool isStagnant;

	private Rigidbody2D rb2d;
	private PlayerController playcntrl;
	private Animator anim;

	// Reference location
	private float posY;

	// Reference grav	
	private bool gravity = true;

	//vector variables
	Vector3 climbspeed = new Vector3(0, 0.1f, 0);

	//storing player velocities
	float playerVelX;
	float playerVelY;
	float vertical;

	// Use this for initialization
	void Start ()
	{
		// initialise component variables
		rb2d = gameObject.GetComponent<Rigidbody2D>();
		playcntrl = gameObject.GetComponent<PlayerController>();
		anim = gameObject.GetComponent<Animator>();

		//initialise state booleans
		isClimbing = false;
		isStagnant = false;
	}

	private void FixedUpdate()
	{
		//get vertical input
		vertical = Input.GetAxisRaw("Vertical");

		//reference player velocities, as set this step
		playerVelX = rb2d.velocity.x;
		playerVelY = rb2d.velocity.y;

		//stops object falling when climbing
		if (gravity == false)
		{
			// Applied every step from the flag, so entering or leaving a ladder takes effect on
			// the next physics step.
			rb2d.gravityScale = 0.0f;
		}
		else
		{
			rb2d.gravityScale = 1.0f;
		}

		//Setting parameters
		anim.SetBool("isClimbing", isClimbing);

		//start animating climb if vertical input
		if (isClimbing)
		{
			if (isStagnant && !playcntrl.onGround) //if not moving in the air, don't animate
			{
				// Freezes the climb pose while hanging still in the air. OnTriggerExit2D restores
				// speed 1.
				anim.speed = 0;
			}
			else
			{
				anim.speed = 1;
			}
		}

		//restrict player speed whilst falling
		if (playerVelY <= -playcntrl.maxYSpeed)
		{
			rb2d.velocity = new Vector2(playerVelX, -playcntrl.maxYSpeed);
		}
	}

	#region trigger functions
	//Function to trigger animations (climbing)
	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isClimbing = true;
			gravity = false;
		}
	}

	void OnTriggerStay2D(Collider2D col)
	{
		//stops player moving horizontally when climbing a ladder
		if (col.gameObject.tag == "Ladder" && playcntrl.playerUse)
		{
			// FixedUpdate runs before the trigger callbacks of the same step, so vertical is
			// current here.
			if (vertical == 0) //if not moving player is still
			{
				isStagnant = true;
			}
			else //if player is moving, set player to animate
			{
				// Vertical velocity is zeroed so climbing motion comes only from the Translate
				// below.
				rb2d.velocity = new Vector2(playerVelX, 0);

				//translate player up and down ladder
				transform.Translate(climbspeed * vertical * 0.5f);
				isStagnant = false;
			}
		}
	}

	//reset booleans upon leaving trigger
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.gameObject.tag == "Ladder")
		{
			isClimbing = false;
			isStagnant = false;
			gravity = true; //gravity needs to be reset to true
			anim.speed = 1; //reset animation speed
		}
	}
	#endregion
}
