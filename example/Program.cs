// The game's start. It does the Unity host's part through the stand-ins in stubs/: it builds the scenes, reads
// the player's lines, holds their keys down, runs the frames and prints a line of state after each.
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static Text loadText;
    static MenuScript menu;
    static GameObject player;
    static Zombie zombie;
    static SwitchTarget door;

    public static void Main()
    {
        Register();
        SceneManager.LoadScene(0);
        System.Console.WriteLine(State());
        string line;
        while (!Application.isQuitting && (line = System.Console.ReadLine()) != null)
        {
            Run(line);
            System.Console.WriteLine(State());
        }
    }

    public static void Register()
    {
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.Add(Menu);
        SceneManager.scenesInBuild.Add(Level);
    }

    // "Play" and "Quit" click the menu's buttons, "Chase" is a sight trigger for the zombie; otherwise key names
    // and a number of frames: the keys are held for that many frames.
    public static void Run(string line)
    {
        switch (line.Trim())
        {
            case "Play": menu?.PlayGame(); return;
            case "Quit": menu?.QuitGame(); return;
            case "Chase": zombie?.setChaseTarget(player); return;
        }
        int frames = 1;
        foreach (string word in line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (int.TryParse(word, out int n)) frames = n;
            else if (System.Enum.TryParse(word, out KeyCode key)) Input.held.Add(key);
            else System.Console.WriteLine("unknown key: " + word);
        }
        for (int i = 0; i < frames; i++) Engine.Frame();
        Input.held.Clear();
    }

    public static string State()
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        string state = $"t={Time.time:F2} scene={scene}";
        if (scene == 0) { return state + $" LoadText=\"{loadText.text}\""; }
        PlayerMovement movement = player.GetComponent<PlayerMovement>();
        NavMeshAgent agent = zombie.GetComponent<NavMeshAgent>();
        Grabbable held = Object.FindObjectsOfType<Grabbable>().FirstOrDefault(g => g.holder == movement);
        state += $" player={player.transform.position} gravity={movement.gravity} respawn={movement.currentRespawnPoint}"
            + $" held={(held == null ? "none" : held.gameObject.name)} reticule={(GameObject.Find("ActiveUI") != null ? "active" : "inactive")}";
        foreach (Switch s in Object.FindObjectsOfType<Switch>().Where(s => !(s is Portal)))
        {
            state += $" {s.gameObject.name}={(s.isActive() ? "on" : "off")}/{s.GetComponent<Renderer>().material.name}";
        }
        return state + $" door={(door.model2.activeSelf ? "open" : "closed")} zombie={zombie.transform.position} speed={agent.speed}"
            + $" stopped={agent.isStopped} target={zombie.currPatrolTarget} camera={Camera.main.transform.position}";
    }

    static void Menu()
    {
        loadText = new GameObject("LoadText").AddComponent<Text>();
        menu = new GameObject("Menu").AddComponent<MenuScript>();
    }

    // The floor's top is y = 0 and its open edges x = -8, x = 14, z = -30 and z = 30. The player starts at the
    // origin facing +z, with things to use in lanes three units apart; README.md lists them.
    static void Level()
    {
        menu = null;
        Box("Floor", 3, -0.5f, 0, 22, 1, 60);
        Box("Ceiling", 3, 8.5f, 20, 22, 1, 8);
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        new GameObject("ActiveUI");
        new GameObject("InactiveUI");
        new GameObject("GameManager").AddComponent<GameManager>();

        player = Body("Player", 0, 1, 0, 1, 2, 1);
        player.tag = "Player";
        player.layer = 2;
        player.AddComponent<AudioSource>();
        player.AddComponent<Animator>();
        player.AddComponent<NetworkIdentity>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.interactSoundSuccess = new AudioClip { name = "interact-success" };
        movement.interactSoundFailure = new AudioClip { name = "interact-failure" };
        movement.jumpSound = new AudioClip { name = "jump" };
        movement.deathSound = new AudioClip { name = "death" };
        player.AddComponent<Player>();

        Switch first = Usable<Switch>("Switch", 0, 1, 4);
        Usable<Switch>("Player2Switch", -3, 1, 4).onlyPlayer = 2;
        Portal portalA = Usable<Portal>("PortalA", 3, 1, 4);
        Portal portalB = Usable<Portal>("PortalB", 3, 7, 20);
        portalB.transform.rotation = Quaternion.Euler(0, 0, 180);
        portalB.gravity = 10;
        portalA.partnerPortal = portalB;
        portalB.partnerPortal = portalA;
        Switch itemSwitch = Usable<Switch>("ItemSwitch", 6, 1, 8);
        itemSwitch.itemId = 7;
        itemSwitch.objectsCanTrigger = true;
        BoxCollider drop = itemSwitch.gameObject.AddComponent<BoxCollider>();
        drop.size = new Vector3(3, 3, 3);
        drop.isTrigger = true;
        Body("Key", 9, 0.5f, 3, 1, 1, 1).AddComponent<Grabbable>().itemId = 7;
        Body("Crate", 12, 0.5f, 3, 1, 1, 1).AddComponent<Grabbable>().itemId = 3;

        door = new GameObject("Door").AddComponent<SwitchTarget>();
        door.switches = new[] { first, itemSwitch };
        door.model1 = Box("DoorClosed", 0, 1.5f, 12, 4, 3, 0.5f);
        door.model2 = new GameObject("DoorOpen");

        Box("Checkpoint2", -6, 1, 6, 2, 2, 2, true).AddComponent<RespawnPoint>().priority = 2;
        Box("Checkpoint1", -6, 1, 12, 2, 2, 2, true).AddComponent<RespawnPoint>().priority = 1;

        GameObject monster = Body("Zombie", 3, 1, -22, 1, 2, 1);
        monster.AddComponent<NavMeshAgent>();
        monster.AddComponent<Animator>();
        monster.AddComponent<NetworkAnimator>();
        monster.AddComponent<AudioSource>().clip = new AudioClip { name = "zombie-reaction" };
        AudioSource growl = monster.AddComponent<AudioSource>();
        growl.clip = new AudioClip { name = "zombie-chase" };
        zombie = monster.AddComponent<Zombie>();
        zombie.ZombieSound = growl;
        zombie.patrolPointArray = new[] { -3f, 9f }.Select(x => Box("PatrolPoint", x, 1, -22, 1, 2, 1, true).AddComponent<PatrolPoint>()).ToArray();

        NetworkManager.StartHost(player);
    }

    static GameObject Box(string name, float x, float y, float z, float width, float height, float depth, bool trigger = false)
    {
        GameObject o = new GameObject(name);
        o.transform.position = new Vector3(x, y, z);
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, depth);
        box.isTrigger = trigger;
        return o;
    }

    static GameObject Body(string name, float x, float y, float z, float width, float height, float depth)
    {
        GameObject o = Box(name, x, y, z, width, height, depth);
        o.AddComponent<Rigidbody>();
        return o;
    }

    // A switch or portal: a solid 2 x 2 x 1 box with its own material, highlight, active material and sound.
    static T Usable<T>(string name, float x, float y, float z) where T : Switch, new()
    {
        GameObject o = Box(name, x, y, z, 2, 2, 1);
        o.AddComponent<Renderer>().material = new Material { name = name + "Off" };
        o.AddComponent<AudioSource>().clip = new AudioClip { name = name + "-click" };
        T usable = o.AddComponent<T>();
        usable.highlightedMaterial = new Material { name = name + "Highlighted" };
        usable.activeMaterial = new Material { name = name + "On" };
        return usable;
    }
}
