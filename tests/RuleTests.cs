/*
 * Each test starts a fresh game with Play.Run, plays typed commands, then reads live scene objects
 * to check ship forces, room changes, torpedo tubes, the timer and a ship flown straight from a
 * mission scene. Play.Do continues the same game, while a second Play.Run replaces it within the
 * test. Checks read static state such as GameManager.instance and TimerScript.curentTime, which is
 * why tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Looked up on every access rather than cached, so it follows whatever ship the current game
    /// holds.
    /// </summary>
    static SpaceShip Ship => Object.FindObjectOfType<SpaceShip>();

    [Fact]
    public void Thrusters_KeyAndTorqueBySideAndRow_MakeTheShipsForces()
    {
        Play.Run(Play.Flight(1, 1));
        // Thrusters are keyed by position text such as "(-1.0, 1.0)", so each lookup below depends
        // on that exact formatting.
        var keys = Ship.thrusters.ToDictionary(t => ((Vector2)t.transform.position).ToString(), t => (t.responseKey, t.torqueForce));
        Assert.Equal((Key.e, 1), keys["(-1.0, 1.0)"]);
        Assert.Equal((Key.q, 1), keys["(1.0, 1.0)"]);
        Assert.Equal((Key.s, 2), keys["(0.0, 2.0)"]);
        Assert.Equal((Key.w, -2), keys["(0.0, -2.0)"]);
        Assert.Equal((-80f, 80f, 80f, 200f), (Ship.leftTorqueForce, Ship.rightTorqueForce, Ship.upThrustForce, Ship.engineForce));
        Assert.Equal((0f, 0f), (Ship.leftThrustForce, Ship.rightThrustForce));
        Play.Do("down Q\nwait 0.1\n");
        Assert.True(Ship.rb2d.angularVelocity > 0);
        Assert.True(Ship.thrusters.Single(t => t.responseKey == Key.q).GetComponentInChildren<ParticleSystem>().isPlaying);
        // E is held for 0.3 s, longer than Q's 0.1 s, so its opposite torque can outweigh the spin
        // Q left behind.
        Play.Do("up Q\ndown E\nwait 0.3\n");
        Assert.True(Ship.rb2d.angularVelocity < 0);
        // A fresh game keeps the earlier spin from skewing the check that S pushes the ship
        // downward.
        Play.Run(Play.Flight(1, 1) + "down S\nwait 0.1\n");
        Assert.True(Ship.rb2d.velocity.y < 0);
    }

    [Fact]
    public void GameManager_RoomFollowsTheSceneLoaded()
    {
        Play.Run(Play.Start);
        Assert.Equal(GameManager.Rooms.startScreen, GameManager.instance.curentRoom);
        Play.Do("call MainUI.UIOnCreateShipButtonClick\n");
        Assert.Equal((GameManager.Rooms.editor, true), (GameManager.instance.curentRoom, GameManager.instance.pause));
        Play.Do("call EditorUI.UIOnSampleButtonClick 0\nwait 0.02\ncall EditorUI.UIPlayButtonPress\nwait 0.02\n");
        Assert.Same(Ship, GameManager.instance.spaceShipSystem);
        Play.Do("call MapUI.UILoadMission Mission2\n");
        Assert.Equal((GameManager.Rooms.game, false), (GameManager.instance.curentRoom, GameManager.instance.pause));
        Play.Do("call GameUI.UIOnExitToMenuButtonClick\nwait 0.02\n");
        Assert.Equal(GameManager.Rooms.startScreen, GameManager.instance.curentRoom);
        // Compared with == rather than Assert.Null, because Unity's == also treats a destroyed
        // object as null.
        Assert.True(GameManager.instance.spaceShipSystem == null);
    }

    [Fact]
    public void TorpedoTubes_FireInTurnWithOneSecondCooldown()
    {
        Play.Run(Play.Flight(0, 1) + "down Fire2\nwait 0.5\n");
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Assert.Equal(0, Ship.curentTorpedoTube);
        // After 1.1 s held, the one-second cooldown has let the second tube fire; the two bullets
        // sit at x -1 and 1.
        Play.Do("wait 0.6\nup Fire2\n");
        Assert.Equal(1, Ship.curentTorpedoTube);
        Assert.Equal(new[] { -1f, 1f }, Object.FindObjectsOfType<Bullet>().Select(b => b.transform.position.x));
        Play.Do("wait 1\n");
        Assert.Equal(0, Ship.curentTorpedoTube);
    }

    [Fact]
    public void Timer_RollsOverIntoHoursResetsAndStopsWithMinutesAndSeconds()
    {
        Play.Run(Play.Flight(0, 1) + "wait 0.1\n");
        var timer = Object.FindObjectOfType<TimerScript>();
        var text = timer.GetComponent<Text>();
        (timer.min, timer.sec) = (59, 59);
        Play.Do("wait 1\n");
        Assert.Equal(("01:00:00", 10000), (text.text, TimerScript.curentTime));
        Play.Do("call Timer.ResetTimer\nwait 2\n");
        Assert.Equal(("00:00:00", 0, 0), (text.text, timer.min, timer.hr));
        Play.Run(Play.Flight(0, 1) + "wait 0.1\n");
        timer = Object.FindObjectOfType<TimerScript>();
        (timer.min, timer.sec) = (3, 7);
        // Three minutes and seven seconds are reported as 307.
        Assert.Contains("Timer.StopTimer -> 307", Play.Do("call Timer.StopTimer\n"));
        Play.Do("wait 2\n");
        // Once stopped, two more seconds leave the seconds at 7.
        Assert.Equal(7, timer.sec);
    }

    [Fact]
    public void StandaloneShip_GathersTheScenesBlocksAndFliesAtOnce()
    {
        // Passing a mission skips the logo and editor and flies the blocks already placed in that
        // scene.
        Play.Run("wait 0.1\n", "Mission1");
        Assert.Equal(9, Ship.GetComponentsInChildren<ConstructObject>().Length);
        Assert.True(Ship.GetComponentInChildren<PlasmaGun>().isReady);
        Assert.Equal("90", GameUI.instance.GetComponentsInChildren<Text>().Single(t => t.gameObject.name == "Health").text);
        Play.Do("down W\nwait 0.3\n");
        Assert.True(Ship.transform.position.y > 1);
    }
}
