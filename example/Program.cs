// Does the Unity engine's part, through the stand-in in stubs/UnityEngine/: builds a scene in code,
// reads one frame a line from standard input and sends the scripts their messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// The first argument picks the scene: "Menu" builds only the Canvas with a LoadLevel, "OtherCC" a
// player run by OtherCC, and any other name, the default "Fourth" included, a player run by
// Fourth.
string sceneName = args.Length > 0 ? args[0] : "Fourth";
var scene = new List<GameObject> { new GameObject("Canvas") };
// In the Menu scene these stay null, and each frame then prints only its number and the scene
// name.
GameObject player = null, camera = null, menu = null, hud = null;
if (sceneName == "Menu")
{
    scene[0].AddComponent<LoadLevel>();
}
else
{
    player = new GameObject("Player");
    player.AddComponent<Rigidbody2D>();
    player.AddComponent<Animator>();
    player.AddComponent<BoxCollider2D>();
    player.AddComponent<CircleCollider2D>();
    MonoBehaviour controller = sceneName == "OtherCC" ? player.AddComponent<OtherCC>() : player.AddComponent<Fourth>();
    // field=value sets a public field of the controller, as the inspector would.
    foreach (string[] pair in args.Skip(1).Select(a => a.Split('=')))
    {
        // GetField finds public instance fields only; a name that matches none leaves field null
        // so SetValue throws, and an argument with no '=' throws at pair[1].
        FieldInfo field = controller.GetType().GetField(pair[0]);
        // An int array comes comma-separated, e.g. unlocked=1,0,1 gives {1, 0, 1}; other types go
        // through Convert.ChangeType with the invariant culture, so a decimal takes a dot.
        field.SetValue(controller, field.FieldType == typeof(int[]) ? pair[1].Split(',').Select(int.Parse).ToArray()
            : Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
    }
    camera = new GameObject("Main Camera");
    typeof(CameraFollow).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic)
        .SetValue(camera.AddComponent<CameraFollow>(), player.transform);
    menu = new GameObject("Pause Menu");
    menu.SetActive(false);
    hud = new GameObject("HUD");
    PauseMenu pause = scene[0].AddComponent<PauseMenu>();
    pause.pauseMenuUI = menu;
    pause.playerHUD = hud;
    // The order is Canvas, Player, Main Camera, Pause Menu, HUD, and every message below walks the
    // list in that order.
    scene.AddRange(new[] { player, camera, menu, hud });
}
SceneManager.LoadScene(sceneName == "Menu" ? "Menu" : "Level");
foreach (GameObject go in scene) go.SendMessage("Awake");
foreach (GameObject go in scene) go.SendMessage("Start");

// The objects that the player touches now, by "Tag:name".
var contacts = new Dictionary<string, GameObject>();
string line;
for (int frame = 1; (line = Console.ReadLine()) != null; frame++)
{
    // A line such as "d space +Floor:0" is one frame: words starting lower-case are the keys held,
    // words starting '+', '-' or '>' are contacts, and words ending in ')' are clicks.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A key must be named again in each frame it stays held; it is "down" only in the first frame
    // that names it.
    Input.SetKeys(words.Where(w => char.IsLower(w[0])).ToArray());
    // At timeScale 0 FixedUpdate, contacts and the physics step are skipped, but clicks and Update
    // still run.
    if (Time.timeScale > 0)
    {
        foreach (GameObject go in scene) go.SendMessage("FixedUpdate");
        if (player != null)
        {
            foreach (string w in words.Where(w => "+->".Contains(w[0])))
            {
                string[] part = w.Substring(1).Split(':');
                var other = new GameObject(part[1]);
                other.tag = part[0];
                // '+' stores the object under "Tag:name", replacing one with the same key; '-'
                // sends an exit with the stored object only if that key is present, and otherwise
                // sends nothing.
                if (w[0] == '+')
                    player.SendMessage("OnCollisionEnter2D", new Collision2D(contacts[w.Substring(1)] = other, Vector2.up));
                else if (w[0] == '-' && contacts.Remove(w.Substring(1), out other))
                    player.SendMessage("OnCollisionExit2D", new Collision2D(other, Vector2.up));
                else if (w[0] == '>')
                {
                    // ">Accelerator:50:30" gives a trigger named 50 turned 30 degrees about z;
                    // triggers are never stored in contacts, so they do not stop gravity.
                    other.transform.localEulerAngles = new Vector3(0, 0, float.Parse(part[2], CultureInfo.InvariantCulture));
                    player.SendMessage("OnTriggerEnter2D", other.AddComponent<BoxCollider2D>());
                }
            }
            // The physics step: gravity while the player touches nothing, then the move.
            Rigidbody2D body = player.GetComponent<Rigidbody2D>();
            // Force mode scales by the 0.02 step, so with no contact the y velocity drops by
            // 0.1962 each frame.
            if (contacts.Count == 0)
                body.AddForce(new Vector2(0, -9.81f));
            // Velocity (10, 0) moves x by 0.2 a frame; the cast to Vector2 drops z, so z comes
            // back as 0.
            player.transform.position = (Vector2)player.transform.position + body.velocity * Time.deltaTime;
        }
    }
    // A click, Method(arg), goes to every object of the scene.
    foreach (string w in words.Where(w => w.EndsWith(")")))
    {
        int open = w.IndexOf('(');
        // "Load(Level1)" calls Load with the string "Level1" on every component that has Load;
        // "Resume()" passes an empty string, which a method with no parameter never gets.
        foreach (GameObject go in scene) go.SendMessage(w.Substring(0, open), w.Substring(open + 1, w.Length - open - 2));
    }
    foreach (GameObject go in scene) go.SendMessage("Update");

    string sceneNow = " scene " + SceneManager.GetActiveScene().name;
    if (player == null)
    {
        Console.WriteLine(frame + sceneNow);
        continue;
    }
    Animator anim = player.GetComponent<Animator>();
    var colliders = new Collider2D[] { player.GetComponent<BoxCollider2D>(), player.GetComponent<CircleCollider2D>() };
    Console.WriteLine(frame + " position " + player.transform.position + " velocity " + player.GetComponent<Rigidbody2D>().velocity
        + " colliders [" + string.Join(",", colliders.Where(c => c.enabled).Select(c => c.GetType().Name)) + "]"
        + " flags [" + string.Join(",", new[] { "Ball", "Jump", "Run", "Fall" }.Where(anim.GetBool)) + "]"
        + " camera " + camera.transform.position + " timeScale " + Time.timeScale + " menu " + menu.activeSelf
        + " hud " + hud.activeSelf + " cursor " + (Cursor.visible ? "visible " : "hidden ") + Cursor.lockState + sceneNow);
}
