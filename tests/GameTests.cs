// Each test loads the start's level and drives it with the lines a player types. The stand-in's world is one
// static world, so the tests of this one class run one at a time.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit builds a new instance of this class for each test, so every test gets a fresh constructor
/// run: console capture, a reloaded level and new references to the player and zombie.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds everything written to the console since this instance's constructor ran, so Count only
    /// sees the current test's messages.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly GameObject player;
    readonly PlayerMovement movement;
    readonly Zombie zombie;
    readonly NavMeshAgent agent;

    // Picks the key up in its lane, carries it over to the item switch's lane and walks into the switch.
    static readonly string[] PlaceKey = { "D 94", "DownArrow 10", "Space", "A 34", "W 60" };

    /// <summary>
    /// The order matters: output is redirected before anything can print, the level is loaded
    /// before the first input line runs, and objects are looked up only after that line has let the
    /// player land.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Program.Register();
        SceneManager.LoadScene(1);
        Program.Run("50"); // lands the player, and a second passes, as interactions wait for one
        player = GameObject.Find("LocalPlayer");
        movement = player.GetComponent<PlayerMovement>();
        zombie = Find<Zombie>("Zombie");
        agent = Find<NavMeshAgent>("Zombie");
    }

    /// <summary>
    /// Looks the object up by name on each call, so it reads whatever the scene holds at that
    /// moment.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    /// <summary>
    /// Read live on every use, so a value copied into a local, as in the stop checks, keeps the
    /// earlier position.
    /// </summary>
    Vector3 Position => player.transform.position;

    /// <summary>
    /// Passes when the straight-line distance is under the tolerance, so with the default 0.3 a
    /// point 0.2 off on each of x and z (about 0.28 away) passes. The failure message shows the
    /// actual position.
    /// </summary>
    static void Near(float x, float y, float z, Vector3 actual, float tolerance = 0.3f) =>
        Assert.True((actual - new Vector3(x, y, z)).magnitude < tolerance, "at " + actual);

    /// <summary>
    /// Regex.Escape makes quotes, dots and hyphens in the text match literally, and the result
    /// counts separate occurrences across the whole captured output.
    /// </summary>
    int Count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void MenuPlayLoadsTheLevelWithAReadoutAndQuitEndsTheGame()
    {
        Console.SetIn(new StringReader("Play\n1\n1\n1\n1\n"));
        Program.Main();
        // The loading readout must appear in the output with its percentage formatted exactly as
        // given.
        Assert.Contains("LoadText=\"Loading... 59.4%\"", output.ToString());
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("LocalPlayer"));

        // Quit comes first here, and the scene ends at build index 0, so the Play lines that
        // follow do not load the level again.
        Console.SetIn(new StringReader("Quit\nPlay\n1\n1\n1\n1\n"));
        Program.Main();
        Assert.True(Application.isQuitting);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheLocalPlayerJoinsAsPlayerOneWithTheCameraOnItAndItsSpawnAsCheckpoint()
    {
        Assert.Equal(1, movement.playerNumber);
        // The spawn point is the player's first checkpoint before any checkpoint is touched.
        Near(0, 1, 0, movement.currentRespawnPoint);
        Run("W 20");
        // In the default first-person view the camera sits half a unit above the player's
        // position.
        Near(Position.x, Position.y + 0.5f, Position.z, Camera.main.transform.position);
    }

    [Fact]
    public void WASDWalkAndStrafeOnTheGroundAndStopWhenLetGo()
    {
        Run("W 20");
        Assert.True(Position.z > 1);
        Vector3 stopped = Position;
        // A line with only a count gives no key, and the position must hold to within 0.01, so the
        // player does not keep sliding once the key is released.
        Run("10");
        Near(stopped.x, stopped.y, stopped.z, Position, 0.01f);
        Run("D 20");
        Assert.True(Position.x > 1);
        Run("A 40", "S 40");
        Assert.True(Position.x < -1 && Position.z < -1);
    }

    [Fact]
    public void LeftShiftJumpsOnlyFromTheGround()
    {
        Run("LeftShift 20");
        Assert.True(Position.y > 3);
        // The key is held for many steps, yet only one jump sound is expected, because the player
        // is already off the ground after the first.
        Assert.Equal(1, Count("LocalPlayer plays jump"));
        // The count lets the player land again, so a one-step press jumps a second time.
        Run("100", "LeftShift 1");
        Assert.Equal(2, Count("LocalPlayer plays jump"));
    }

    [Fact]
    public void ArrowsTurnAndTiltTheView()
    {
        Run("LeftArrow 22");
        Assert.True(player.transform.forward.x < -0.9f);
        Run("RightArrow 44");
        Assert.True(player.transform.forward.x > 0.9f);
        Run("UpArrow 10");
        Assert.True(player.transform.forward.y > 0.2f);
        Run("DownArrow 20");
        Assert.True(player.transform.forward.y < -0.2f);
    }

    [Fact]
    public void FlippedGravityPullsThePlayerUpMirrorsStrafingAndTurningAndAFallUpRespawns()
    {
        Run("A 64", "W 180");
        movement.CmdFlipGravity();
        Run("60");
        // This overload of Assert.Equal rounds both values to the given number of decimal places,
        // here one.
        Assert.Equal(7, Position.y, 1); // on the ceiling
        Assert.Equal(0.5f, Find<Transform>("Key").position.y, 2); // the others keep their own gravity
        Run("D 20");
        // With gravity flipped, D moves the player towards negative x, the reverse of the earlier
        // walking test.
        Assert.True(Position.x < -7.5f);
        Run("LeftArrow 22");
        // Turning is mirrored as well: LeftArrow now swings the view towards positive x.
        Assert.True(player.transform.forward.x > 0.9f);
        Run("S 20", "30"); // off the ceiling's edge, falling up
        Assert.Equal(1, Count("LocalPlayer plays death"));
    }

    [Fact]
    public void TheCameraFollowsAndLeftControlSwitchesPerspectiveAtMostOnceASecond()
    {
        Run("W 20", "LeftControl 10");
        // Third-person view puts the camera 2 above and 4 behind the player on z.
        Near(Position.x, Position.y + 2, Position.z - 4, Camera.main.transform.position);
        // This second press comes within a second of the first, so the view must stay in third
        // person.
        Run("LeftControl 10");
        Near(Position.x, Position.y + 2, Position.z - 4, Camera.main.transform.position);
        // After the wait, one more press switches the view back to first person.
        Run("50", "LeftControl 1");
        Near(Position.x, Position.y + 0.5f, Position.z, Camera.main.transform.position);
    }

    [Fact]
    public void AnInteractableInReachIsHighlightedUntilThePlayerLooksAway()
    {
        Assert.Null(GameObject.Find("ActiveUI"));
        Run("W 15");
        Assert.Equal("SwitchHighlighted", Find<Renderer>("Switch").material.name);
        Assert.NotNull(GameObject.Find("ActiveUI"));
        Run("LeftArrow 45");
        Assert.Equal("SwitchOff", Find<Renderer>("Switch").material.name);
        Assert.Null(GameObject.Find("ActiveUI"));
        Assert.NotNull(GameObject.Find("InactiveUI"));
        Run("LeftArrow 45", "W 25", "LeftArrow 45"); // close up, straight on to Player2Switch
        // Looking straight at the other switch must not light this one.
        Assert.Equal("SwitchOff", Find<Renderer>("Switch").material.name);
    }

    [Fact]
    public void SpaceTogglesASwitchThePlayerMayUseOncePerSecond()
    {
        Run("Space");
        // Nothing is in reach, so the press fails and plays the failure sound.
        Assert.Equal(1, Count("LocalPlayer plays interact-failure"));
        Switch first = Find<Switch>("Switch");
        Run("W 15", "Space 10"); // a failed try starts no cooldown
        Assert.True(first.isActive());
        Assert.Equal(1, Count("Switch plays Switch-click"));
        Assert.Equal(1, Count("LocalPlayer plays interact-success"));
        // The 10 steps of the earlier press plus these 40 add up to the 50 steps after which a
        // press counts again.
        Run("40", "Space");
        Assert.False(first.isActive());

        Run("A 34", "50", "Space");
        // Player one cannot use this switch: it stays inactive and keeps its off material.
        Assert.False(Find<Switch>("Player2Switch").isActive());
        Assert.Equal("Player2SwitchOff", Find<Renderer>("Player2Switch").material.name);
    }

    [Fact]
    public void SpacePicksAnItemUpCarriesItAndDropsIt()
    {
        Grabbable key = Find<Grabbable>("Key");
        // These steps match the first three of PlaceKey.
        Run("D 94", "DownArrow 10", "Space");
        Assert.Same(movement, key.holder);
        Run("W 20");
        // While carried, the key stays more than one unit ahead of the player on z.
        Assert.True(key.transform.position.z > Position.z + 1);
        Run("50", "Space");
        Assert.Null(key.holder);
        Vector3 dropped = key.transform.position;
        Run("S 20");
        // Once dropped, the key must not follow the player back.
        Near(dropped.x, dropped.y, dropped.z, key.transform.position, 0.01f);
    }

    [Fact]
    public void TheItemWithTheSwitchsIdTurnsItOnAndRestsAboveIt()
    {
        Run(PlaceKey);
        Assert.True(Find<Switch>("ItemSwitch").isActive());
        Assert.Null(Find<Grabbable>("Key").holder);
        Run("100");
        // Key rests at (6, 2.5, 8), above the item switch.
        Near(6, 2.5f, 8, Find<Transform>("Key").position);
    }

    [Fact]
    public void AnItemWithAnotherIdLeavesTheItemSwitchOff()
    {
        Run("D 124", "DownArrow 10", "Space", "A 64", "W 60");
        Assert.False(Find<Switch>("ItemSwitch").isActive());
        // The player still holds the crate, since the switch did not take it.
        Assert.Same(movement, Find<Grabbable>("Crate").holder);
    }

    [Fact]
    public void TheDoorOpensWhenAllItsSwitchesAreOnAndClosesWhenOneIsOff()
    {
        // One switch on is not enough, and the short waits give the door time to update.
        Run("W 15", "Space", "5");
        Assert.NotNull(GameObject.Find("DoorClosed"));
        Run(PlaceKey);
        Run("5");
        Assert.Null(GameObject.Find("DoorClosed"));
        Assert.NotNull(GameObject.Find("DoorOpen"));
        Run("UpArrow 10", "S 60", "A 60", "W 20", "Space", "5"); // back to the switch, and off
        Assert.NotNull(GameObject.Find("DoorClosed"));
    }

    [Fact]
    public void APortalMovesThePlayerToItsPartnerAndFlipsGravityAcrossSigns()
    {
        Run("D 34", "W 15", "Space");
        Near(3, 4.5f, 21.5f, Position);
        // The portal flips the sign of gravity to positive and turns the player upside down.
        Assert.Equal(10, movement.gravity);
        Assert.True(player.transform.up.y < -0.9f);
        Run("60");
        Near(3, 7, 21.5f, Position);
        Run("LeftArrow 45", "Space");
        Near(3, 3.5f, 5.5f, Position);
        Assert.Equal(-10, movement.gravity);
    }

    [Fact]
    public void CheckpointsOfEqualOrHigherPriorityStickAndAFallRespawnsThere()
    {
        Run("A 64", "W 150"); // through priority 2, then priority 1
        // The later priority-1 checkpoint does not replace the priority-2 one.
        Near(-6, 1, 6, movement.currentRespawnPoint);
        Run("A 40", "100");
        Near(-6, 1, 6, Position, 0.5f);
        Assert.Equal(1, Count("LocalPlayer plays death"));
    }

    [Fact]
    public void TheZombiePatrolsItsPointsAndIdlesWhenBored()
    {
        Animator animator = Find<Animator>("Zombie");
        Run("400");
        Assert.Equal(0, zombie.currPatrolTarget);
        Assert.True(animator.GetBool("Walking"));
        Run("125"); // past maxPatrolTime
        Assert.True(agent.isStopped);
        Assert.False(animator.GetBool("Walking"));
        Assert.True(animator.GetBool("Dance"));
        Run("50"); // past maxIdleTime
        Assert.False(agent.isStopped);
        Assert.False(animator.GetBool("Dance"));
        // Patrol speed is 1, compared with 2 while chasing.
        Assert.Equal(1, agent.speed);
    }

    [Fact]
    public void TheZombieReactsChasesAndGivesUpBeyondMaxChaseDist()
    {
        Run("A 64", "S 80", "Chase");
        // On noticing the player the zombie first stops and plays its reaction.
        Assert.True(agent.isStopped);
        Assert.Equal(1, Count("Zombie plays zombie-reaction"));
        Run("110");
        Assert.False(agent.isStopped);
        Assert.Equal(2, agent.speed);
        Assert.True(zombie.ZombieSound.isPlaying);
        Run("W 150");
        // Once the player is beyond the chase distance, the zombie stops to look around and its
        // sound ends.
        Assert.True(agent.isStopped); // looks around
        Assert.False(zombie.ZombieSound.isPlaying);
        Run("300");
        Assert.Equal(1, agent.speed);
    }

    [Fact]
    public void TheZombiePunchesAPlayerItCanHurtWhoRespawns()
    {
        Run("S 40", "60", "Chase", "600");
        Assert.Equal(1, Count("LocalPlayer plays death"));
        // After the punch the player respawns at the spawn checkpoint.
        Near(0, 1, 0, Position);
        Run("400");
        Assert.Equal(1, agent.speed); // no longer chasing
    }

    [Fact]
    public void TheZombieSparesAPlayerItCannotHurt()
    {
        // It is set before any input runs, so a zombie limited to player 2 leaves player one
        // unhurt.
        zombie.onlyPlayer = 2;
        Run("S 40", "60", "Chase", "600");
        Assert.Equal(0, Count("LocalPlayer plays death"));
    }
}
