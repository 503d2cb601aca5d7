/*
 * Plays each job of the example through SceneHost.Run input lines and checks the host's public
 * components and the returned status line. xUnit builds a new JobTests for every test, so the
 * field initializer makes a fresh SceneHost, which resets the static engine, input and time. That
 * reset leaves DataStore.Instance untouched, so values stored there carry over between tests in
 * one run. Each step is 0.02 s, so 25 steps make half a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, each in a new copy of the example's scene, played through its input lines.
/// </summary>
public class JobTests
{
    private readonly SceneHost host = new SceneHost();

    private PlayerController Player => host.player;
    private GolemController Golem => host.golem;

    // Plays the lines and returns the last one's status line.
    private string Play(params string[] lines)
    {
        string status = null;
        foreach (string line in lines)
        {
            status = host.Run(line);
        }
        return status;
    }

    // Walks to the golem, climbs on and waits out the climb: 92 steps.
    private void Ride()
    {
        Play("30", "15 Horizontal=1", "20", "2 X", "25");
        Assert.True(Player.isRiding);
    }

    [Fact]
    public void InputLines()
    {
        Assert.Null(host.Run("# a comment"));
        Assert.Equal("unknown object: Nobody", host.Run("Nobody.DeductHP"));
        // One step has run by the time the status is built, so time reads 0.02. AddScore is sent
        // once, as the score of 1 shows.
        Assert.StartsWith("t=0.02 player=(0.00,0.00)", host.Run("Player.AddScore"));
        Assert.Equal(1, host.stats.score);
    }

    [Fact]
    public void Walk()
    {
        Play("Player.OnCollisionStay2D=Ground", "10 Horizontal=1");
        Assert.True(Player.transform.position.x > 0.4f);
        Play("20");
        float x = Player.transform.position.x;
        // With a pad connected, Horizontal is expected to move the player at most 0.01 in 10
        // steps, while LeftJoystickHorizontal moves it.
        Play("10 pad Horizontal=1");
        Assert.InRange(Player.transform.position.x - x, 0, 0.01f);
        Play("10 pad LeftJoystickHorizontal=1");
        Assert.True(Player.transform.position.x > x + 0.4f);
        x = Player.transform.position.x;
        Play("20 Horizontal=-1");
        Assert.True(Player.transform.position.x < x);
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(-1, Player.anim.GetFloat("speed"));
    }

    [Fact]
    public void Jump()
    {
        Play("Player.OnCollisionStay2D=Ground");
        Assert.EndsWith("sounds=jump", Play("Space"));
        float peak = Enumerable.Range(0, 30).Max(i => { host.Run("1"); return Player.transform.position.y; });
        Assert.InRange(peak, 3.25f, 3.5f);
        Assert.True(Player.transform.position.y < peak);
        Play("60");
        // -15 is the negative of the maxYSpeed of 15 that the host sets.
        Assert.Equal(-15, Player.velocity.y);
        Assert.Equal(-15, Player.GetComponent<Rigidbody2D>().velocity.y);
        Play("Player.OnCollisionStay2D=Wall");
        Assert.False(Player.onGround);
        Play("Player.OnCollisionStay2D=Ground");
        Assert.True(Player.onGround);
        Assert.Equal(0, Player.velocity.y);
    }

    [Fact]
    public void Bolt()
    {
        // The bolt sound is reported on the line that presses C. No clone exists after 26 steps,
        // and one is expected after the 27th.
        Assert.EndsWith("sounds=bolt", Play("2 C"));
        Assert.Contains("bolts=0", Play("24"));
        Assert.Contains("bolts=1", Play("1"));
    }

    [Fact]
    public void MountAndRide()
    {
        // At the start the player stands at x 0 and the golem at x 4, so X there is expected not
        // to mount.
        Play("2 X");
        Assert.False(Player.mounted);
        Ride();
        Assert.Equal(Golem.transform.Find("ClimbPoint").position.y, Player.transform.position.y);
        float x = Golem.transform.position.x;
        Play("10 Horizontal=1");
        Assert.True(Golem.transform.position.x > x + 0.3f);
        Assert.Equal(Golem.transform.position.x, Player.transform.position.x, 1);
    }

    [Fact]
    public void Dismount()
    {
        Ride();
        Play("2 X");
        Assert.False(Player.isRiding);
        Assert.False(Golem.golemUse);
        float x = Golem.transform.position.x;
        Play("40 Horizontal=-1");
        Assert.True(Player.transform.position.x < x - 3);
        Assert.True(Golem.transform.position.x < x - 0.5f);
    }

    [Fact]
    public void SitAndStand()
    {
        Play("2 A");
        Assert.True(Golem.Sit);
        Assert.Equal(0.2f, host.top.position.y, 3);
        // No sound and an unmoved camera after 26 steps. The sit sound comes on the 27th step and
        // the camera has moved by the 28th. CameraShake's 0.25 s lasts 12.5 steps, so within the
        // 22 steps that follow it ends, takes its last offset back and the camera is at (0, 0,
        // -10) again.
        Assert.EndsWith("sounds=", Play("24"));
        Assert.Equal(new Vector3(0, 0, -10), host.camera.position);
        Assert.EndsWith("sounds=sit", Play("1"));
        Play("1");
        Assert.NotEqual(new Vector2(0, 0), (Vector2)host.camera.position);
        Play("20", "2 A");
        Assert.False(Golem.Sit);
        Assert.Equal(1, host.top.position.y, 3);
        Assert.Equal(new Vector3(0, 0, -10), host.camera.position);
    }

    [Fact]
    public void Teleport()
    {
        // After 2 steps of Z the golem is still near x 4. 13 steps later it stands at (0, 0.25)
        // and the teleport sound plays.
        Play("2 Z");
        Assert.True(Golem.transform.position.x > 3);
        Assert.EndsWith("sounds=teleport", Play("13"));
        Assert.Equal(new Vector3(0, 0.25f), Golem.transform.position);
        Play("30", "2 A", "30", "2 Z", "13");
        Assert.False(Golem.Sit);
        Assert.Equal(new Vector3(0, 0.5f), Golem.transform.position);
        Assert.Equal(1.5f, host.top.position.y, 3);
        // Teleporting with the XButton button after sitting is expected to leave the golem
        // standing, just as Z does.
        Play("30", "2 A", "30", "2 XButton", "13");
        Assert.False(Golem.Sit);
        Assert.Equal(1.25f, host.top.position.y, 3);
    }

    [Fact]
    public void Follow()
    {
        Play("1");
        // 3.92 is 4 less one step at the golem's speed: 4 × 0.02 = 0.08. After 30 more steps it is
        // expected at 2.48, only 1.44 further, short of the 2.4 that 30 such steps would cover.
        Assert.Equal(3.92f, Golem.transform.position.x, 3);
        Play("30");
        Assert.Equal(2.48f, Golem.transform.position.x, 3);
        Assert.False(Golem.gFacingRight);
        Assert.True(Golem.GetComponent<SpriteRenderer>().flipX);
        Play("A", "30 Horizontal=-1");
        Assert.Equal(2.48f, Golem.transform.position.x, 3);
    }

    [Fact]
    public void Pit()
    {
        Play("Golem.OnTriggerEnter2D=Pit");
        Assert.True(Golem.Sit);
        Assert.Equal(0.2f, host.top.position.y, 3);
        Play("30", "Golem.OnTriggerEnter2D=Pit");
        Assert.Equal(0.2f, host.top.position.y, 3);
    }

    [Fact]
    public void Camera()
    {
        // Each box is sent for 10 steps and expected to move the camera 1 unit, which is
        // CameraBehaviour's speed 5 × 0.02 s × 10. The four boxes bring it back to where it
        // started.
        foreach ((string box, float dx, float dy) in new[] { ("CamYTBox", 0f, 1f), ("CamYBBox", 0f, -1f), ("CamXRBox", 1f, 0f), ("CamXLBox", -1f, 0f) })
        {
            Vector3 before = host.camera.position;
            Play("10 Player.OnTriggerStay2D=" + box);
            Assert.Equal(before.x + dx, host.camera.position.x, 3);
            Assert.Equal(before.y + dy, host.camera.position.y, 3);
        }
        Ride();
        // While riding, the player's own box is expected not to move the camera, but the golem's
        // bottom box moves it down 1.
        Play("10 Player.OnTriggerStay2D=CamYTBox");
        Assert.Equal(0, host.camera.position.y, 3);
        Play("10 Golem.OnTriggerStay2D=CamYBBox");
        Assert.Equal(-1, host.camera.position.y, 3);
    }

    [Fact]
    public void Ladder()
    {
        Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
        // 20 steps of Vertical=1 are expected to lift the player 1 unit, which is 2.5 units a
        // second, with gravity off while climbing.
        Play("Player.OnTriggerEnter2D=Ladder", "20 Vertical=1 Player.OnTriggerStay2D=Ladder");
        Assert.Equal(0, body.gravityScale);
        Assert.True(Player.anim.GetBool("isClimbing"));
        Assert.Equal(1, Player.transform.position.y, 2);
        Play("2 Player.OnTriggerStay2D=Ladder");
        Assert.Equal(0, Player.anim.speed);
        Play("Player.OnTriggerExit2D=Ladder", "1");
        Assert.Equal(1, body.gravityScale);
        Assert.Equal(1, Player.anim.speed);
    }

    [Fact]
    public void GodMode()
    {
        Play("G");
        Assert.True(host.stats.GodMode);
        Assert.True(Player.GetComponent<ParticleSystem>().isPlaying);
        Play("60", "10 Horizontal=1", "20");
        Vector3 position = Player.transform.position;
        // In god mode the hurt sound still plays, but HP stays 3, the screen never fades and the
        // player keeps its place.
        Assert.EndsWith("sounds=hurt", Play("Player.DeductHP"));
        Assert.Contains("fade=0.00 | hp=3", Play("30"));
        Assert.Equal(position.x, Player.transform.position.x, 1);
        Play("G");
        Assert.False(host.stats.GodMode);
        Assert.False(Player.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void Hit()
    {
        // Right after the scene starts, DeductHP is expected to play no hurt sound. After the
        // 90-step walk it does.
        Assert.EndsWith("sounds=", Play("Player.DeductHP"));
        Play("60", "10 Horizontal=1", "20");
        Assert.EndsWith("sounds=hurt", Play("Player.DeductHP"));
        Assert.Equal(2, host.stats.currHP);
        Assert.Equal(2, DataStore.Instance.GetInt("Health", 0));
        // 24 steps later the screen is fully dark and the player has not yet been moved back. A
        // hit then gives no sound, and 20 steps later the player is back at the origin.
        Assert.Contains("fade=1.00", Play("24"));
        Assert.NotEqual(0, Player.transform.position.x);
        Assert.EndsWith("sounds=", Play("Player.DeductHP"));
        Assert.Contains("player=(0.00,0.00)", Play("20"));
        Assert.Contains("fade=0.00", Play("1"));
        Ride();
        Play("Player.DeductHP", "25");
        Assert.False(Player.isRiding);
        Assert.True(Player.playerUse);
        Play("2 A");
        Assert.True(Golem.Sit);
    }

    [Fact]
    public void ScoreAndLevel()
    {
        Assert.Contains("score=2", Play("Player.AddScore", "Player.AddScore"));
        Play("60", "10 Horizontal=1", "20");
        Vector3 checkpoint = Player.transform.position;
        // ResetOnNewLevel sets HP back to 3 and score to 0. The position reached before it is
        // expected to be the respawn point after the next hit.
        Assert.Contains("hp=3 score=0", Play("Player.ResetOnNewLevel"));
        Play("10 Horizontal=1", "20", "Player.DeductHP", "25");
        Assert.Equal(checkpoint.x, Player.transform.position.x, 1);
    }

    [Fact]
    public void BreakableObject()
    {
        // TriggerAnim is sent on the first step. The crate is still there after 65 steps and is
        // expected to be gone within 16 more.
        Assert.Contains("crate=True", Play("Crate.TriggerAnim", "64"));
        Assert.Contains("crate=False", Play("16"));
    }
}
