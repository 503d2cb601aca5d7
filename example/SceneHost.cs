/*
 * Builds the level in code, adding the scripts and stub components to each GameObject, then plays
 * text lines against it. Run turns a line into the static Input state plus a list of contacts,
 * calls Engine.Step once per counted step with the contacts sent inside each step, and reports the
 * scene through Status. All engine, input and time state is static, so the constructor resets it
 * and only the newest host is live. Contact partners are made on first use by Other and kept in
 * others.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

/// <summary>
/// Does the engine host's part: builds in code the scene the editor would load (scenes and art
/// are not part of the project), then plays input lines through the scripts, 0.02 s a step.
/// </summary>
public class SceneHost
{
    public readonly Transform camera;
    public readonly PlayerController player;
    public readonly PlayerStats stats;
    public readonly GolemController golem;
    public readonly Transform top;
    private readonly AudioSource speaker;
    private readonly Image fade;
    private readonly ObjectInteractor interactor;

    // The level's other objects, which report contacts: made once, named and tagged alike.
    private readonly Dictionary<string, GameObject> others = new Dictionary<string, GameObject>();

    public SceneHost()
    {
        // Must run first. Every new GameObject adds itself to Engine.scene, so without the reset
        // an earlier host's objects would stay in the scene, be found by GameObject.Find and keep
        // getting Start and Update calls.
        Engine.Reset();

        // The stub's Camera.main looks for the MainCamera tag together with a Camera component.
        GameObject cameraObject = Make("Main Camera", "MainCamera", new Vector3(0, 0, -10));
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraBehaviour>();
        cameraObject.AddComponent<CameraShake>();
        camera = cameraObject.transform;

        GameObject audio = new GameObject("AudioManager");
        // Kept so Status can read and clear the clips played on this source.
        speaker = audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();

        GameObject fading = new GameObject("FadingObject");
        fade = fading.AddComponent<Image>();
        fade.color = new Color(0, 0, 0, 0);
        fading.AddComponent<ScreenFade>();

        // A bare object handed to the player as MagicBolt. Copies made by Instantiate are named
        // MagicBolt(Clone), and Status counts those, while this original is not counted.
        GameObject magicBolt = new GameObject("MagicBolt");

        GameObject playerObject = Make("Player", "Player", new Vector3(0, 0));
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<SpriteRenderer>();
        playerObject.AddComponent<ParticleSystem>();
        // With no state played, the stub Animator reports the first clip listed, so the order of
        // clips matters.
        AddAnimator(playerObject, ("WitchSpellAnim", 1f), ("ClimbOntoGolem", 0.6f), ("GolemTeleAnim", 0.5f));
        player = playerObject.AddComponent<PlayerController>();
        player.speed = 5;
        player.maxYSpeed = 15;
        player.MagicBolt = magicBolt;
        player.jumpSfx = Clip("jump");
        player.walkingSfx = Clip("walking");
        player.boltSfx = Clip("bolt");
        stats = playerObject.AddComponent<PlayerStats>();
        stats.hurtSfx = Clip("hurt");
        interactor = playerObject.AddComponent<ObjectInteractor>();
        // The position is set before the parent, so the feet sit at world (0, -0.5), half a unit
        // under the player, and then move with it.
        Make("PlayerFeet", "Untagged", new Vector3(0, -0.5f)).transform.parent = playerObject.transform;

        GameObject golemObject = Make("Golem", "Golem", new Vector3(4, 0));
        golemObject.AddComponent<Rigidbody2D>();
        golemObject.AddComponent<SpriteRenderer>();
        AddAnimator(golemObject, ("GolemSitAnim", 1f), ("GolemTeleAnim", 0.5f));
        golem = golemObject.AddComponent<GolemController>();
        golem.speed = 4;
        golem.gravity = 20;
        golem.sitSfx = Clip("sit");
        golem.teleSfx = Clip("teleport");
        top = Make("Top", "Untagged", new Vector3(4, 1)).transform;
        top.parent = golemObject.transform;
        Make("ClimbPoint", "Untagged", new Vector3(4, 1.2f)).transform.parent = golemObject.transform;
        Make("GolemBody", "Untagged", new Vector3(4, 0)).transform.parent = golemObject.transform;

        GameObject crate = new GameObject("Crate");
        AddAnimator(crate, ("CrateBreak", 0.5f));
        crate.AddComponent<ObjectEntity>();
    }

    /// <summary>
    /// Plays one input line: [count] then axes (Name=number), keys, `pad`, buttons and contacts
    /// (Object.Message or Object.Message=Tag), held for each of its steps. Returns the status line,
    /// a one-line report for a line that can't be played, or null for a blank or # line.
    /// </summary>
    public string Run(string line)
    {
        // A null separator array splits on any whitespace, and empty entries are dropped, so extra
        // spaces make no tokens.
        List<string> tokens = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        if (tokens.Count == 0 || tokens[0].StartsWith("#"))
        {
            return null;
        }
        int count = 1;
        // Only a leading integer is a count: "15 Horizontal=1" plays 15 steps. A count of 0 or
        // less plays no step but still returns a status line.
        if (int.TryParse(tokens[0], out int n))
        {
            count = n;
            tokens.RemoveAt(0);
        }
        // Input is rebuilt for each line, so nothing held on one line carries into the next. The
        // last step's keys stay in Input's before-sets, so a key held on two lines in a row is
        // down only on the first step of the first line.
        Input.heldKeys.Clear();
        Input.heldButtons.Clear();
        Input.axes.Clear();
        // As in Unity, a pad that was connected keeps its slot, with an empty name, once unplugged.
        Input.joystickNames = Input.joystickNames.Select(name => "").ToArray();
        List<(GameObject target, string message, object value)> contacts = new List<(GameObject, string, object)>();
        foreach (string token in tokens)
        {
            string[] sides = token.Split('=', 2);
            // A dotted name is tried first, so Player.OnCollisionStay2D=Ground is a contact, not
            // an axis. Only the first '.' and the first '=' split the token.
            string[] names = sides[0].Split('.', 2);
            if (names.Length == 2)
            {
                GameObject target = GameObject.Find(names[0]);
                if (target == null)
                {
                    return "unknown object: " + names[0];
                }
                contacts.Add((target, names[1], sides.Length == 2 ? Other(names[1], sides[1]) : null));
            }
            else if (sides.Length == 2)
            {
                // Parsed with the invariant culture, so 0.5 reads the same whatever the machine's
                // locale.
                if (!float.TryParse(sides[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    return "not a number: " + token;
                }
                Input.axes[sides[0]] = value;
            }
            else if (Enum.TryParse(token, out KeyCode key))
            {
                Input.heldKeys.Add(key);
            }
            else if (token == "pad")
            {
                Input.joystickNames = new[] { "Game pad" };
            }
            else
            {
                Input.heldButtons.Add(token);
            }
        }
        for (int i = 0; i < count; i++)
        {
            // The same contacts are sent on every step of the line, inside Step, after velocities
            // move the bodies and before Update.
            Engine.Step(() => contacts.ForEach(c => c.target.SendMessage(c.message, c.value)));
        }
        return Status();
    }

    private string Status()
    {
        Vector3 p = player.transform.position, g = golem.transform.position, c = camera.position;
        Vector2 v = player.GetComponent<Rigidbody2D>().velocity;
        int bolts = Engine.scene.Count(go => go.name == "MagicBolt(Clone)");
        // These are the sounds since the last status line. Clearing them here makes each line
        // report only its own sounds.
        string sounds = string.Join(",", speaker.played.Select(clip => clip.name));
        speaker.played.Clear();
        return string.Join(" | ",
            Invariant($"t={Time.time:F2} player=({p.x:F2},{p.y:F2}) v=({v.x:F2},{v.y:F2}) onGround={player.onGround} onLadder={player.onLadder} climbing={interactor.isClimbing} riding={player.isRiding} facingRight={player.pFacingRight}"),
            Invariant($"golem=({g.x:F2},{g.y:F2}) sit={golem.Sit} golemUse={golem.golemUse} top={top.position.y:F2}"),
            Invariant($"camera=({c.x:F2},{c.y:F2}) fade={fade.color.a:F2}"),
            $"hp={stats.currHP} score={stats.score} god={stats.GodMode} particles={player.GetComponent<ParticleSystem>().isPlaying}",
            $"bolts={bolts} crate={GameObject.Find("Crate") != null} sounds={sounds}");
    }

    private object Other(string message, string tag)
    {
        if (!others.TryGetValue(tag, out GameObject other))
        {
            // One object per tag, named and tagged with it and parked far from the level at
            // (-1000, -1000), is reused for every later contact with that tag.
            other = Make(tag, tag, new Vector3(-1000, -1000));
            other.AddComponent<Collider2D>();
            others[tag] = other;
        }
        // OnCollision* messages get a Collision2D wrapping the object. Trigger messages get its
        // Collider2D.
        return message.StartsWith("OnCollision") ? new Collision2D(other) : other.GetComponent<Collider2D>();
    }

    private static GameObject Make(string name, string tag, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        return go;
    }

    private static void AddAnimator(GameObject go, params (string name, float length)[] clips)
    {
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = clips.Select(clip => new AnimationClip { name = clip.name, length = clip.length }).ToArray()
        };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
