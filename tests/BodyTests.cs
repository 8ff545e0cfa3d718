/*
 * Drives the first level through scripted input to check the body mechanics: infecting a body by
 * walking the fungus into it, taking it over with a click, spawning an Interactor that carries and
 * throws a stone, and each body's ability (the Dasher breaking a wall, the BunnyHop's jumps, the
 * Squirell's climb). Infect and Possess build the takeover that the ability tests start from. The
 * asserts then read positions, UI sprite names, played sounds and private fields after the engine
 * has stepped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Play;

/// <summary>Infecting, taking over and using the bodies.</summary>
public class BodyTests
{
    /// <summary>
    /// Reads the body's BodyInfected object; its activeSelf serves as the infected flag in Infect
    /// and in the first test.
    /// </summary>
    static GameObject Infected(PlayerPawn b) => Get<GameObject>(b, "BodyInfected");

    /// <summary>Walks the fungus into the body from behind until it is infected.</summary>
    static void Infect(PlayerPawn b)
    {
        // Places the fungus 2.3 m behind the body on z, so walking forward along +z reaches it.
        Put(Body, b.transform.position.x, b.transform.position.z - 2.3f);
        Run("move 0 1");
        // Steps at most 60 frames and stops as soon as the marker shows, so a body that never gets
        // infected cannot hang the test; the callers' asserts catch that case.
        for (int i = 0; i < 60 && !Infected(b).activeSelf; i++) Engine.Step();
        Run("move 0 0", "wait 0.2");
    }

    /// <summary>Infects the body, aims at it from 3 m and clicks.</summary>
    static void Possess(PlayerPawn b)
    {
        Infect(b);
        Put(Body, b.transform.position.x, b.transform.position.z - 3);
        // The 1.1 s wait covers the spell after a takeover when the body ignores movement; the
        // takeover test shows it still in place at 0.5 s and moving by 1.5 s.
        Run("wait 0.05", "press Attack", "release Attack", "wait 1.1");
    }

    [Fact]
    public void WalkingIntoABodyInfectsIt()
    {
        Boot(1);
        var dasher = Find<Dasher>("Dasher");
        var ui = UIManager.Instance;
        Assert.Equal("DesherDisable", ui.DesherIcon.sprite.name);
        // Clears the sound log so the infect sound found below can only come from this infection.
        AudioSource.played.Clear();
        Infect(dasher);
        Assert.True(Infected(dasher).activeSelf);
        Assert.False(dasher.GetComponent<IdleAgentController>().enabled);
        Assert.False(dasher.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal(LayerMask.NameToLayer("Player"), dasher.gameObject.layer);
        Assert.Contains("infect", AudioSource.played);
        Assert.Equal("DesherEnable", ui.DesherIcon.sprite.name);
        // Mycelium laid inside the infecting trigger is the infecting kind.
        Assert.True(Body.GetComponent<MyceliumSpawner>().infectingAnimal);
        Run("move 0 1", "wait 0.1");
        Assert.Contains(Engine.Objects.Select(g => g.GetComponent<MyceliumUpdate>()), m => m != null && m.infectingAnimal);
        // The icon shows the count: one, more, none.
        ui.IncInfectedBody(dasher);
        Assert.Equal("DesherCount", ui.DesherIcon.sprite.name);
        // RestartUI drops the count, so the icon goes back to DesherDisable.
        ui.RestartUI();
        Assert.Equal("DesherDisable", ui.DesherIcon.sprite.name);
    }

    [Fact]
    public void AClickOnAnAimedInfectedBodyTakesItOver()
    {
        Boot(1);
        var fungus = Body;
        var dasher = Find<Dasher>("Dasher");
        Infect(dasher);
        Put(Body, dasher.transform.position.x, dasher.transform.position.z - 3);
        Run("wait 0.05");
        Assert.True(UIManager.Instance.Crosshair.enabled);
        Assert.Equal("DasherCrosshair", UIManager.Instance.Crosshair.sprite.name);
        Run("press Attack", "release Attack", "wait 0.05");
        Assert.Same(dasher, Body);
        Assert.False(fungus.gameObject.activeSelf);
        // The camera must sit exactly at the taken-over body's head.
        Assert.Equal(Get<Transform>(dasher, "head").position, Camera.main.transform.position);
        Assert.Equal("DasherBody", UIManager.Instance.CurrentBodyWidgetImage.sprite.name);
        Assert.Equal("DesherDisable", UIManager.Instance.DesherIcon.sprite.name);
        Vector3 at = dasher.transform.position;
        // Right after the takeover, movement input does nothing: the body is unmoved after 0.5 s,
        // then more than 2 m further along z after another second.
        Run("move 0 1", "wait 0.5");
        Assert.Equal(at, dasher.transform.position);
        Run("wait 1");
        Assert.True(dasher.transform.position.z > at.z + 2);
    }

    [Fact]
    public void HoldingAttackSpawnsOneInteractorThatCarriesAndThrowsStones()
    {
        Boot(1);
        var fungus = Body;
        // A 2.1 s hold with no aimed body spawns an Interactor and hands control to it. The second
        // hold checks that no second Interactor appears.
        Run("press Attack", "wait 2.1", "release Attack");
        Assert.IsType<Interactor>(Body);
        Assert.False(fungus.gameObject.activeSelf);
        Run("press Attack", "wait 2.1", "release Attack");
        Assert.Single(Engine.Objects, g => g.name == "Interactor(Clone)");

        var stone = Engine.Objects.First(g => g.name == "Stone").GetComponent<Rigidbody>();
        Run("wait 1");
        // Stands the Interactor at x 8, z 10.2, after a 1 s settle, so the pickup crosshair shows
        // for the stone.
        Put(Body, 8, 10.2f);
        Run("wait 0.05");
        Assert.True(UIManager.Instance.CrosshairPickUp.enabled);
        Run("press Jump", "release Jump", "wait 0.5");
        Assert.False(UIManager.Instance.CrosshairPickUp.enabled);
        // Jump picks the stone up, and it is held within 0.3 m of a point 2 m ahead along +z.
        Assert.True(Vector3.Distance(stone.position, Body.transform.position + Vector3.forward * 2) < 0.3f);
        // Pressing Jump again throws it: 0.2 s later it is past z 13.5.
        Run("press Jump", "wait 0.2");
        Assert.True(stone.position.z > 13.5f);
    }

    [Fact]
    public void DasherBreaksWallsOnlyAtSpeedAndPushesLooseBodiesSideways()
    {
        Boot(1);
        var dasher = Find<Dasher>("Dasher");
        Possess(dasher);
        var rocks = Find<ZedOnDestroyActivateRocks>("Wall").rocksToActivate;
        // Walking into the wall leaves it standing.
        Put(dasher, 3, 13);
        Run("move 0 1", "wait 0.6", "move 0 0");
        Assert.Contains(Engine.Objects, g => g.name == "Wall");
        // From z 8, holding Jump while moving dashes. That run breaks the wall, plays wallBreak
        // and frees its rocks to fall below y 1.
        Put(dasher, 0, 8);
        AudioSource.played.Clear();
        Run("wait 0.1", "press Jump", "move 0 1", "wait 0.6", "release Jump", "move 0 0", "wait 1");
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Wall");
        Assert.Contains("wallBreak", AudioSource.played);
        Assert.All(rocks, r => Assert.True(!r.isKinematic && r.position.y < 1));
        // Picks the brick nearest x 0 by squared x. It checks that the brick was pushed past z 13
        // and lies near the ground.
        var brick = Engine.Objects.Where(g => g.name == "Brick").Select(g => g.transform.position).OrderBy(p => p.x * p.x).First();
        Assert.True(brick.z > 13 && brick.y < 0.3f);
    }

    [Fact]
    public void BunnyHopJumpsHopsAndRemembersEarlyPresses()
    {
        Boot(1);
        var bunny = Find<BunnyHop>("BunnyHop");
        Possess(bunny);
        Put(bunny, -8, 0);
        Run("wait 0.2");
        // Steps 90 frames and returns the highest point reached, measured from y 1.
        float Apex()
        {
            float top = 0;
            for (int i = 0; i < 90; i++) { Engine.Step(); top = Mathf.Max(top, bunny.transform.position.y - 1); }
            return top;
        }
        Run("press Jump");
        float held = Apex();
        // Releasing and pressing again at once makes a tap. A held jump peaks at 1.3 to 1.6, while
        // a tap peaks at 0.5 to 0.9.
        Run("release Jump", "press Jump", "release Jump");
        float tapped = Apex();
        Assert.InRange(held, 1.3f, 1.6f);
        Assert.InRange(tapped, 0.5f, 0.9f);
        // Each hop adds speed, which decays on the ground.
        Run("press Jump", "release Jump", "wait 0.1");
        // One hop brings momentum to 1.5, and 1.5 s on the ground brings it back to 1. Both are
        // checked to one decimal place.
        Assert.Equal(1.5f, Get<float>(bunny, "bunnyHopMomentum"), 1);
        Run("wait 1.5");
        Assert.Equal(1f, Get<float>(bunny, "bunnyHopMomentum"), 1);

        // Coyote time: a press just after leaving the ground still jumps.
        Put(bunny, -8, 0, 3);
        // A press 0.05 s after the drop falls inside the coyote window; rising above the starting
        // height of 3 shows a jump.
        Run("wait 0.05", "press Jump", "release Jump", "wait 0.1");
        Assert.True(bunny.transform.position.y > 3);
        // Too late for coyote time, but pressed just before landing: jumps on landing.
        Run("wait 2");
        Put(bunny, -8, 0, 3);
        // After 0.2 s of falling the window has passed. Being above 1.1 just after landing shows
        // that the buffered press fired.
        Run("wait 0.2", "press Jump", "release Jump", "wait 0.1");
        Assert.True(bunny.transform.position.y > 1.1f);
        // Moving: a new hop on each landing.
        Run("wait 2", "move 0 1", "wait 0.6");
        Assert.True(bunny.transform.position.y > 1.2f);
    }

    [Fact]
    public void SquirellClimbsFacingAClimbableWallAndJumpsOff()
    {
        Boot(1);
        var squirell = Find<Squirell>("Squirell");
        Possess(squirell);
        // Looking down more than 40 degrees: no climb.
        Put(squirell, -8, 18.9f);
        // A single 0.017 s frame of look input tilts the view. With Jump held, the height stays at
        // about 1, so no climb starts.
        Run("look 0 -450", "wait 0.017", "look 0 0", "press Jump", "wait 0.5");
        Assert.Equal(1, squirell.transform.position.y, 1);
        Run("release Jump", "look 0 450", "wait 0.017", "look 0 0");
        Put(squirell, -8, 18.9f);
        Run("press Jump", "move 0 1", "wait 0.5");
        Assert.True(squirell.transform.position.y > 2.5f);
        // The climb keeps the body against the wall face, between z 18.9 and 19.2.
        Assert.InRange(squirell.transform.position.z, 18.9f, 19.2f);
        // At the top the lower ray alone holds the body above the wall's edge.
        Run("move 0 0", "wait 1.5");
        // Each of the 30 frames is checked, not only the last, so a dip on any frame fails the
        // test.
        for (int i = 0; i < 30; i++) { Engine.Step(); Assert.True(squirell.transform.position.y > 6); }
        Run("release Jump", "move 0 0");
        // Releasing Jump at the top carries the body over the wall, beyond z 26.
        Assert.True(squirell.transform.position.z > 26);
    }
}
