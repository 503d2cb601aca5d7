/*
 * Tracks the player's health, score and respawn checkpoint, mirroring them into DataStore under
 * Health, Score, CheckpointX and CheckpointY. DeductHP is rate-limited by a timer that Update
 * advances. An accepted hit starts DamageAnim, which knocks the player back, fades, dismounts the
 * golem through PlayerController and returns the player to the stored checkpoint. G toggles a god
 * mode that keeps the hurt sound and cooldown but skips the HP loss and respawn.
 */
using System.Collections;
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public int currHP, startHP = 3;
    public int score;
    /// <summary>
    /// invlnTimer counts seconds since the last accepted hit; timeLim is both the respawn delay and
    /// half the cooldown.
    /// </summary>
    private float invlnTimer, timeLim;
    private float playerStartX, playerStartY;
    private Rigidbody2D rb2d;
    private PlayerController playcntrl;
    public bool GodMode;
    private ParticleSystem godParti;
    private AudioManager am;
    public AudioClip hurtSfx;
    private ScreenFade sFade;

    // Start is called before the first frame update
    void Start()
    {
        currHP = startHP;
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        invlnTimer = 0f;
        timeLim = .5f;
        playerStartX = gameObject.transform.position.x;
        playerStartY = gameObject.transform.position.y;
        DataStore.Instance.SetFloat("CheckpointX", playerStartX);
        DataStore.Instance.SetFloat("CheckpointY", playerStartY);
        DataStore.Instance.SetInt("Health", currHP);
        DataStore.Instance.SetInt("Score", score);
        am = FindObjectOfType<AudioManager>();
        playcntrl = gameObject.GetComponent<PlayerController>();
        godParti = gameObject.GetComponent<ParticleSystem>();
        sFade = GameObject.Find("FadingObject").GetComponent<ScreenFade>();
    }

    private void Update()
    {
        //*Update counter for invuln time
        invlnTimer += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.G))
        {
            if (!GodMode)
            {
                GodMode = true;
                godParti.Play();
            }
            else
            {
                GodMode = false;
                godParti.Stop();
            }
        }
    }

    public void DeductHP()
    {
        // A hit counts only 1 s (timeLim 0.5 + 0.5) after the previous one, and the timer restarts
        // even in GodMode.
        if (invlnTimer >= timeLim + .5f)
        {
            am.PlayOneShot(hurtSfx);
            playerStartX = DataStore.Instance.GetFloat("CheckpointX", playerStartX);
            playerStartY = DataStore.Instance.GetFloat("CheckpointY", playerStartY);
            if (!GodMode) { 
                currHP--;
                DataStore.Instance.SetInt("Health", currHP);
                StartCoroutine(DamageAnim());
            }
            invlnTimer = 0;
        }
    }

    IEnumerator DamageAnim()
    {
        Animator anim = GetComponent<Animator>();
        anim.SetBool("isHurt", true);
        // Impulse opposite to horizontal input (moveHori * -15, e.g. -15 when holding right) plus
        // 15/3.5 ≈ 4.29 upward.
        rb2d.AddForce(new Vector2(GetComponent<PlayerController>().moveHori * -15f, 15f/ 3.5f), ForceMode2D.Impulse);
        sFade.BeginFade(1);
        yield return new WaitForSeconds(timeLim);
        if (playcntrl.isRiding)
        {
            playcntrl.StopRiding();
        }
        // Uses the checkpoint that DeductHP read when the hit was accepted.
        gameObject.transform.position = new Vector3(playerStartX, playerStartY, transform.position.z);
        sFade.BeginFade(-1);
        anim.SetBool("isHurt", false);
        yield return 0;
    }

    public void AddScore()
    {
        // Increments the stored score rather than the field, so the DataStore value is the source.
        score = DataStore.Instance.GetInt("Score", score) + 1;
        DataStore.Instance.SetInt("Score", score);
    }

    public void ResetOnNewLevel()
    {
        currHP = startHP;
        score = 0;
        DataStore.Instance.SetInt("Health", currHP);
        DataStore.Instance.SetInt("Score", score);
        // The current position becomes the new checkpoint.
        DataStore.Instance.SetFloat("CheckpointX", gameObject.transform.position.x);
        DataStore.Instance.SetFloat("CheckpointY", gameObject.transform.position.y);
    }
}
