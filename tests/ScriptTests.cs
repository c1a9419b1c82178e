/*
 * Drives the scripts one message at a time, without the host's frame loop: Player builds the same
 * components the host adds, Frame sets the held keys and sends FixedUpdate then Update, and Touch
 * and Accelerate send collision and trigger messages carrying fresh tagged objects. No gravity or
 * position step runs, and a Touch is never followed by an exit unless a test sends one, so a
 * contact lasts to the end of the test. Assertions compare strings: Velocity's two-decimal vector
 * and Shown's enabled colliders and set flags.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Input, Time, Cursor and PauseMenu.gameIsPaused are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    // The player as the scene holds it, started, with no key held.
    static GameObject Player<T>() where T : MonoBehaviour, new()
    {
        var player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<CircleCollider2D>();
        player.AddComponent<T>();
        player.SendMessage("Start");
        Input.SetKeys();
        return player;
    }

    // Fourth in ball (0), hop (1) or walk (2): modetoggle unlocks that mode and one E reaches it.
    static GameObject FourthIn(int mode)
    {
        // One keyless frame runs with modetoggle set before E; by the theory below, modetoggle 0,
        // 1 or 2 leaves the player in that mode after one E.
        GameObject player = Player<Fourth>();
        player.GetComponent<Fourth>().modetoggle = mode;
        Frame(player);
        Press(player, "e");
        return player;
    }

    static void Frame(GameObject go, params string[] keys)
    {
        // Unlike the host, this ignores timeScale and runs no contacts or physics step between
        // FixedUpdate and Update.
        Input.SetKeys(keys);
        go.SendMessage("FixedUpdate");
        go.SendMessage("Update");
    }

    static void Press(GameObject go, string key)
    {
        // The key is held one frame and released the next, so a second Press of the same key is a
        // new key-down.
        Frame(go, key);
        Frame(go);
    }

    static GameObject Other(string tag, string name)
    {
        var other = new GameObject(name);
        other.tag = tag;
        return other;
    }

    static void Touch(GameObject player, string tag, string name = "0") =>
        player.SendMessage("OnCollisionEnter2D", new Collision2D(Other(tag, name), Vector2.up));

    static void Accelerate(GameObject player)
    {
        GameObject trigger = Other("Accelerator", "50");
        trigger.transform.localEulerAngles = new Vector3(0, 0, 30);
        player.SendMessage("OnTriggerEnter2D", trigger.AddComponent<BoxCollider2D>());
    }

    static string Velocity(GameObject player) => player.GetComponent<Rigidbody2D>().velocity.ToString();

    // Which colliders are on and which flags are set.
    static string Shown(GameObject player)
    {
        // Box, then circle, then flags in the order Ball, Jump, Run, Fall; ball mode, for example,
        // gives "circle Ball".
        string shown = (player.GetComponent<BoxCollider2D>().enabled ? "box " : "") + (player.GetComponent<CircleCollider2D>().enabled ? "circle " : "");
        foreach (string flag in new[] { "Ball", "Jump", "Run", "Fall" })
            shown += player.GetComponent<Animator>().GetBool(flag) ? flag + " " : "";
        return shown.Trim();
    }

    [Fact]
    public void CameraFollowPutsTheCameraAtTheTargetInFront()
    {
        var target = new GameObject("Player");
        var camera = new GameObject("Main Camera");
        typeof(CameraFollow).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(camera.AddComponent<CameraFollow>(), target.transform);
        target.transform.position = new Vector3(4, 5, 7);
        camera.SendMessage("Update");
        Assert.Equal("(4.00, 5.00, -3.00)", camera.transform.position.ToString());
    }

    [Theory]
    [InlineData(0, "0 0 0")]
    [InlineData(1, "1 0 1")]
    [InlineData(2, "2 0 2")]
    [InlineData(7, "1 2 1")]
    public void FourthStepsThroughTheModesThatModetoggleUnlocks(int modetoggle, string modes)
    {
        GameObject player = Player<Fourth>();
        player.GetComponent<Fourth>().modetoggle = modetoggle;
        Frame(player);
        string seen = "";
        foreach (string key in new[] { "e", "e", "q" })
        {
            Press(player, key);
            player.SendMessage("FixedUpdate");
            // One more FixedUpdate follows each press; "circle Ball" counts as mode 0, the box
            // alone as 2 and anything else as 1, so modetoggle 7 is expected to show 1, 2, 1.
            seen += Shown(player) == "circle Ball" ? "0 " : Shown(player) == "box" ? "2 " : "1 ";
        }
        Assert.Equal(modes, seen.Trim());
    }

    [Fact]
    public void FourthRollsHopsAndWalks()
    {
        GameObject ball = FourthIn(0);
        ball.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        // Ball mode is expected to undo FreezeRotation and give x 0.2 after one frame of d.
        Frame(ball, "d");
        Assert.Equal("(0.20, 0.00) None circle Ball", Velocity(ball) + " " + ball.GetComponent<Rigidbody2D>().constraints + " " + Shown(ball));

        GameObject hop = FourthIn(1);
        hop.GetComponent<Rigidbody2D>().rotation = 30;
        // Off the floor, hop mode is expected to zero rotation and velocity and freeze rotation
        // even with d and space held; with the Floor contact the same keys give (7.5, 10) and
        // Jump.
        Frame(hop, "d", "space");
        Assert.Equal("(0.00, 0.00) 0 FreezeRotation circle", Velocity(hop) + " " + hop.GetComponent<Rigidbody2D>().rotation + " " + hop.GetComponent<Rigidbody2D>().constraints + " " + Shown(hop));
        Touch(hop, "Floor");
        Frame(hop, "d", "space");
        Assert.Equal("(7.50, 10.00) circle Jump", Velocity(hop) + " " + Shown(hop));

        GameObject walk = FourthIn(2);
        Frame(walk, "a");
        // Off the floor, a is expected to give -0.1; on the Floor it gives -10 with Run, and space
        // alone gives x 0 and y 10.
        Assert.Equal("(-0.10, 0.00) box", Velocity(walk) + " " + Shown(walk));
        Touch(walk, "Floor");
        Frame(walk, "a");
        Assert.Equal("(-10.00, 0.00) box Run", Velocity(walk) + " " + Shown(walk));
        Frame(walk, "space");
        Assert.Equal("(0.00, 10.00) box Jump", Velocity(walk) + " " + Shown(walk));
    }

    [Theory]
    [InlineData("Floor", "(10.00, 0.00)")]
    [InlineData("Launch", "(10.00, 0.00)")]
    [InlineData("Conveyor", "(10.00, 0.00)")]
    [InlineData("Wall", "(0.10, 0.00)")]
    public void FourthStandsOnFloorLaunchAndConveyorUntilTheContactEndsAndFallsWithout(string tag, string velocity)
    {
        GameObject player = FourthIn(2);
        var contact = new Collision2D(Other(tag, "0"), Vector2.up);
        player.SendMessage("OnCollisionEnter2D", contact);
        Frame(player, "d");
        Assert.Equal(velocity, Velocity(player));
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -1);
        player.SendMessage("OnCollisionExit2D", contact);
        // The same Collision2D went to enter and exit; afterwards d is expected to give the air
        // speed 0.1, keep y at -1 and make Fall the last flag.
        Frame(player, "d");
        Assert.Equal("(0.10, -1.00)", Velocity(player));
        Assert.EndsWith("Fall", Shown(player));
    }

    // Launch 20 pushes up in hop and walk, Accelerator 50 at 30° pushes by (0.5, -0.87) in ball
    // mode, and Conveyor 3 makes (x, y) into (x + 3, y).
    [Theory]
    [InlineData(0, "(3.50, -0.87)")]
    [InlineData(1, "(3.00, 0.40)")]
    [InlineData(2, "(3.00, 0.40)")]
    public void FourthSurfacesPushByTheNumberInTheirNameInTheirModes(int mode, string velocity)
    {
        GameObject player = FourthIn(mode);
        Touch(player, "Launch", "20");
        Accelerate(player);
        // No frame runs between the three messages; ball mode ends at the Accelerator's push plus
        // 3 in x, and in hop and walk the y of 0.40 is 20 × 0.02.
        Touch(player, "Conveyor", "3");
        Assert.Equal(velocity, Velocity(player));
    }

    [Fact]
    public void OtherCCStepsThroughTheUnlockedArraySetFromOutside()
    {
        GameObject player = Player<OtherCC>();
        OtherCC controller = player.GetComponent<OtherCC>();
        // Index 1 holds 0, so mode 1 is expected never to appear: E, E, Q give 2, 0, 2.
        controller.unlocked = new[] { 1, 0, 1 };
        string seen = "";
        foreach (string key in new[] { "e", "e", "q" })
        {
            Press(player, key);
            seen += controller.movemode;
        }
        Assert.Equal("202", seen);
    }

    [Fact]
    public void OtherCCMovesWithoutColliderChangesOrJumpRunAndFallFlags()
    {
        GameObject player = Player<OtherCC>();
        Frame(player, "d");
        // OtherCC is expected to keep both colliders on in every mode and never show Jump, Run or
        // Fall.
        Assert.Equal("(0.02, 0.00) box circle Ball", Velocity(player) + " " + Shown(player));
        Press(player, "e");
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        Touch(player, "Floor");
        Frame(player, "d", "space");
        Assert.Equal("(7.50, 10.00) box circle", Velocity(player) + " " + Shown(player));
        Press(player, "e");
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -1);
        Frame(player, "d");
        // The Floor from the earlier Touch was never exited, so d is expected to give the ground
        // speed 10 while y stays -1.
        Assert.Equal("(10.00, -1.00) box circle", Velocity(player) + " " + Shown(player));
    }

    [Theory]
    [InlineData("Floor", "(10.00, 0.00)")]
    [InlineData("Launch", "(0.10, 0.00)")]
    public void OtherCCStandsOnFloorOnly(string tag, string velocity)
    {
        GameObject player = Player<OtherCC>();
        Press(player, "e");
        Press(player, "e");
        Touch(player, tag);
        Frame(player, "d");
        // Unlike Fourth, Launch is not expected to count as ground: d gives the air 0.1, not 10.
        Assert.Equal(velocity, Velocity(player));
    }

    [Fact]
    public void OtherCCIsLaunchedInHopAndWalkAndAcceleratedInEveryMode()
    {
        GameObject player = Player<OtherCC>();
        Touch(player, "Launch", "20");
        Press(player, "e");
        Accelerate(player);
        Touch(player, "Launch", "20");
        // -0.87 + 0.40 = -0.47: the first Launch, sent in the starting mode, is expected to add
        // nothing and the second 0.40, on top of the Accelerator's (0.5, -0.87).
        Assert.Equal("(0.50, -0.47)", Velocity(player));
    }

    [Fact]
    public void OtherCCConveyorAddsItsSpeedToTheVelocity()
    {
        GameObject player = Player<OtherCC>();
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 2);
        Touch(player, "Conveyor", "3");
        Assert.Equal("(4.00, 2.00)", Velocity(player));
    }

    [Fact]
    public void LoadLevelLoadsTheMenuWhileEscapeIsHeldAndAButtonsScene()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<LoadLevel>();
        // Load goes by SendMessage with the scene name as its string, as the host's click
        // "Load(Level1)" does.
        canvas.SendMessage("Load", "Level1");
        Frame(canvas);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Frame(canvas, "escape");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseMenuPausesAndResumesOnEscapeAndResumesFromAButton()
    {
        // timeScale 0 and a visible cursor are the opposite of what Awake is expected to leave, so
        // the first State shows Awake's own work.
        PauseMenu.gameIsPaused = false;
        Time.timeScale = 0;
        Cursor.visible = true;
        var canvas = new GameObject("Canvas");
        PauseMenu pause = canvas.AddComponent<PauseMenu>();
        pause.pauseMenuUI = new GameObject("Pause Menu");
        pause.pauseMenuUI.SetActive(false);
        pause.playerHUD = new GameObject("HUD");
        string State() => Time.timeScale + " " + pause.pauseMenuUI.activeSelf + " " + pause.playerHUD.activeSelf + " " + Cursor.visible + " " + Cursor.lockState;
        canvas.SendMessage("Awake");
        Input.SetKeys();
        Assert.Equal("1 False True False None", State());
        Frame(canvas, "escape");
        // Escape is held in both frames but is down only in the first, so the game is expected to
        // pause once, not toggle back.
        Frame(canvas, "escape");
        Assert.Equal("0 True False True None", State());
        Frame(canvas);
        // The keyless frame releases Escape first, so this Escape is a new key-down and resumes
        // with the cursor locked.
        Frame(canvas, "escape");
        Assert.Equal("1 False True False Locked", State());
        Frame(canvas);
        Frame(canvas, "escape");
        canvas.SendMessage("Resume");
        // Resuming by the button is expected to leave the cursor visible, unlike Escape, while the
        // lock state stays Locked.
        Assert.Equal("1 False True True Locked", State());
    }
}
