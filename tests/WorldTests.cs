/*
 * Plays the game's scenes end to end. Each test boots a scene through Play.Boot, which first
 * clears the game's static fields. It then drives the game with Host.Run script lines such as
 * move, wait, press, release and click, and asserts on the engine and component state that
 * results. Tests place the body directly with Put instead of walking it everywhere, and read
 * sounds from AudioSource.played, clearing it before the steps they check. The CustomCurve test is
 * the only one that boots no scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>Mycelium, damage, the menus, collectables, levels and the level's props.</summary>
public class WorldTests
{
    /// <summary>
    /// Only patches whose objects are active in the hierarchy count, so deactivated ones are
    /// skipped; the order follows Engine.Objects, and the first test takes the first one.
    /// </summary>
    static MyceliumUpdate[] Patches() => Engine.Objects.Select(g => g.GetComponent<MyceliumUpdate>()).Where(m => m != null && m.gameObject.activeInHierarchy).ToArray();

    [Fact]
    public void MyceliumGrowsNearArmsFarHurtsThenGoes()
    {
        Boot(1);
        // The body starts at (-4, -8) with y 1; walking forward for 0.3 s and then waiting 1 s
        // lets a patch appear and grow while the body is still close to it.
        Put(Body, -4, -8);
        AudioSource.played.Clear();
        Run("move 0 1", "wait 0.3", "move 0 0", "wait 1");
        var patch = Patches().First();
        Assert.Contains("step", AudioSource.played);
        Assert.False(patch.infectingAnimal);
        // Near the body a patch is opaque (alpha above 0.8), wider than 1.5 in x scale, has its
        // mushrooms below 0.5 in local z, and cannot hurt yet.
        Assert.True(patch.GetComponent<Renderer>().material.GetFloat("_alpha") > 0.8f);
        Assert.True(patch.transform.localScale.x > 1.5f);
        Assert.True(patch.mushrooms.transform.localPosition.z < 0.5f);
        Assert.False(patch.killCollider.enabled);
        // Far away, the patch arms; the body coming back onto it is hurt, and the patch goes.
        Put(Body, 12, 20);
        Run("wait 1");
        Assert.True(patch.killCollider.enabled);
        // Puts the body on the patch by its x and z; Put sets y to 1 by default.
        Put(Body, patch.transform.position.x, patch.transform.position.z);
        Run("wait 0.2"); // briefly: several armed patches overlap here, and each one hurts
        Assert.True(Body.deadProgress > 0);
        Assert.True(patch.infectingAnimal);
        Put(Body, 14, 0); // not back at 12, 20: the patch left there has armed by now
        Run("wait 3");
        // The patch itself tests false once it is gone, so this checks it was removed after
        // hurting the body.
        Assert.False(patch);
    }

    [Fact]
    public void DamageBuildsRecoversAndKills()
    {
        Boot(1);
        var player = PlayerController.Instance;
        // Sixty damage calls, each followed by a step, bring deadProgress to 1 within one decimal;
        // the dead image's alpha follows deadProgress / 3 and the slowness sits at its full
        // deadSlowness value.
        for (int i = 0; i < 60; i++) { player.StartKilling(); Engine.Step(); }
        Assert.Equal(1f, Body.deadProgress, 1);
        Assert.Equal(Body.deadProgress / 3, player.deadImage.color.a, 2);
        Assert.Equal(Body.deadSlowness, Body.deadSlownessNow);
        // Half a second without damage takes deadProgress from 1 to about 0.5, and a further
        // second returns the slowness to 1.
        Run("wait 0.5");
        Assert.Equal(0.5f, Body.deadProgress, 1);
        Run("wait 1");
        Assert.Equal(1, Body.deadSlownessNow);
        // Damage continues until time stops, capped at 200 steps; a time scale of 0 marks the
        // death.
        for (int i = 0; i < 200 && Time.timeScale > 0; i++) { player.StartKilling(); Engine.Step(); }
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AKillBoxKillsTheBody()
    {
        Boot(1);
        var fungus = Body;
        // From (8, 19.5), half a second of walking forward reaches the kill box.
        Put(fungus, 8, 19.5f);
        AudioSource.played.Clear();
        Run("move 0 1", "wait 0.5");
        Assert.Contains("death", AudioSource.played);
        Assert.False(fungus.gameObject.activeSelf);
        Assert.True(PlayerController.Instance.deadButtons.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // On death, input moves to the UI map and player input is turned off.
        Assert.True(MyInputManager.Input.UI.enabled && !MyInputManager.Input.Player.enabled);
        Assert.True(PlayerController.Instance.deadImage.color.a > 0.99f);
        // Restarting hides the death buttons and brings back an active body named Fungus.
        Run("click PauseMenu RestartLevel", "wait 0.1");
        Assert.False(PlayerController.Instance.deadButtons.activeSelf);
        Assert.Equal("Fungus", Body.name);
        Assert.True(Body.gameObject.activeSelf);
    }

    [Fact]
    public void EscPausesAndResumesAlsoAfterARestart()
    {
        Boot(1);
        Run("press Esc", "release Esc");
        Assert.Equal(0, Time.timeScale);
        Assert.True(PauseMenu.Instance.GetComponent<Animator>().GetBool("Pause"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Run("press Esc", "release Esc");
        Assert.Equal(1, Time.timeScale);
        var oldUi = UIManager.Instance;
        // Counting an infected Dasher before the restart shows that the restart builds a new
        // UIManager whose Desher icon is back to its disabled sprite.
        UIManager.Instance.IncInfectedBody(Find<Dasher>("Dasher"));
        Run("press Restart", "release Restart", "wait 0.1");
        Assert.NotSame(oldUi, UIManager.Instance);
        Assert.Equal("DesherDisable", UIManager.Instance.DesherIcon.sprite.name);
        Run("press Esc", "release Esc");
        Assert.Equal(0, Time.timeScale);
        Run("click PauseMenu ResumeGame");
        Assert.Equal(1, Time.timeScale);
        Run("click PauseMenu QuitGame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ACollectableOffersItsPromptOnceAndAttackAcceptsIt()
    {
        Boot(1);
        var collectable = Find<Collectable>("Collectable");
        var prompt = UIManager.Instance.CollectableWidget[0];
        // After waiting 2.5 s, a 0.3 s walk from (8, 3.5) brings the body to the collectable so
        // its prompt shows.
        Run("wait 2.5");
        Put(Body, 8, 3.5f);
        Run("move 0 1", "wait 0.3", "move 0 0");
        Assert.True(prompt.activeSelf);
        // Esc closes the prompt rather than pausing.
        Run("press Esc", "release Esc");
        Assert.False(prompt.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Closing the prompt accepts nothing, so collectible stays 0.
        Assert.Equal(0, PlayerController.collectible);
        // Coming back from (8, 1) does not reopen the prompt, because it is offered only once.
        Put(Body, 8, 1);
        Run("move 0 1", "wait 0.8", "move 0 0");
        Assert.False(prompt.activeSelf);

        // A second boot clears the statics, PlayerController.collectible included, before the
        // accepting path is played.
        Boot(1);
        collectable = Find<Collectable>("Collectable");
        Run("wait 2.5");
        Put(Body, 8, 3.5f);
        // Attack while the prompt is open swaps the living body for the infected one and counts
        // one collectible.
        Run("move 0 1", "wait 0.3", "move 0 0", "press Attack", "release Attack");
        Assert.False(collectable.LivingBody.activeSelf);
        Assert.True(collectable.InfectedBody.activeSelf);
        Assert.Equal(1, PlayerController.collectible);
        Assert.False(UIManager.Instance.CollectableWidget[0].activeSelf);
        // The accepting press was a short click, not a hold.
        Assert.Equal("Fungus", Body.name);
    }

    [Fact]
    public void NextLevelLeadsToTheEndWhichShowsGoodOrBadEndThenQuits()
    {
        Boot(1);
        // From (0, 25) a short walk forward reaches the exit, which loads scene 2.
        Put(Body, 0, 25);
        Run("move 0 1", "wait 0.4", "move 0 0", "wait 0.1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Fungus", Body.name);
        // Attack before reaching the end shows no ending.
        Run("press Attack", "release Attack");
        Assert.False(UIManager.Instance.GoodEnd.activeSelf);
        Put(Body, 0, 25);
        Run("move 0 1", "wait 0.4", "move 0 0");
        // Reaching the end first shows EndWarning; one Attack then shows the good end, and a
        // second Attack quits.
        Assert.True(UIManager.Instance.EndWarning.activeSelf);
        Run("press Attack", "release Attack");
        Assert.True(UIManager.Instance.GoodEnd.activeSelf);
        Assert.False(Application.quitRequested);
        Run("press Attack", "release Attack");
        Assert.True(Application.quitRequested);

        Boot(2);
        // Set after Boot, because Boot clears the statics; one collectible turns the ending into
        // the bad one.
        PlayerController.collectible = 1;
        Put(Body, 0, 25);
        Run("move 0 1", "wait 0.4", "move 0 0", "press Attack", "release Attack");
        Assert.True(UIManager.Instance.BadEnd.activeSelf);
        Assert.False(UIManager.Instance.GoodEnd.activeSelf);
    }

    [Fact]
    public void MusicOutlivesSceneLoads()
    {
        Boot(0);
        var music = Find<MusicPlayer>("Music");
        // After going from the main menu into scene 1, the same music object is still alive and is
        // the only one, so the load neither destroyed it nor added a second.
        Run("click MainMenu PlayGame", "press Attack", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(music);
        Assert.Single(Engine.Objects, g => g.GetComponent<MusicPlayer>() != null);
    }

    [Fact]
    public void ABrickLeavingItsVolumeStopsCollidingAndFreezesOnce()
    {
        Boot(1);
        var brick = Find<Brick>("Brick");
        var rb = brick.GetComponent<Rigidbody>();
        // The brick disables itself within half a second; a push of -6 along x then carries it out
        // of its volume and onto the PlayerNoCollide layer.
        Run("wait 0.5");
        Assert.False(brick.enabled);
        rb.linearVelocity = new Vector3(-6, 0, 0);
        Run("wait 0.5");
        Assert.Equal(LayerMask.NameToLayer("PlayerNoCollide"), brick.gameObject.layer);
        // The brick is still not kinematic after 4 s but is after 5 s, and it stays disabled, so
        // it froze only once.
        Run("wait 4");
        Assert.False(rb.isKinematic);
        Run("wait 1");
        Assert.True(rb.isKinematic);
        Assert.False(brick.enabled);
    }

    [Fact]
    public void IdleBodiesWanderNearWhereTheyStarted()
    {
        Boot(1);
        var bunny = Find<BunnyHop>("BunnyHop");
        // The bunny is taken to start at (-8, 1, 5); over 600 steps it must move at least 0.5 from
        // there but never more than about 3.
        var origin = new Vector3(-8, 1, 5);
        float farthest = 0;
        for (int i = 0; i < 600; i++)
        {
            Engine.Step();
            farthest = Mathf.Max(farthest, Vector3.Distance(origin, bunny.transform.position));
        }
        Assert.InRange(farthest, 0.5f, 3.01f);
    }

    [Fact]
    public void BodyWidgetDrawsOverTheScene()
    {
        Boot(1);
        var graphic = Find<BodyWidget>("BodyWidget").graphic;
        // The widget's material uses Always as its GUI z test so it draws over the scene, while a
        // new Image keeps 0.
        Assert.Equal((int)UnityEngine.Rendering.CompareFunction.Always, graphic.material.GetInt("unity_GUIZTestMode"));
        Assert.Equal(0, new UnityEngine.UI.Image().material.GetInt("unity_GUIZTestMode"));
    }

    [Fact]
    public void CustomCurveLoopsOrMovesTowardATargetWithoutOvershooting()
    {
        // The curve runs from 10 to 20; with one argument UpdateCurve advances and wraps, so 0.5
        // and then a further 1 both land halfway, at 15.
        var curve = new CustomCurve(10, 20);
        Assert.Equal(15, curve.UpdateCurve(0.5f), 3);
        Assert.Equal(15, curve.UpdateCurve(1f), 3);
        curve.Reset();
        Assert.Equal(10, curve.GetCurveValue(), 3);
        // With a target, UpdateCurve(10, 1) moves toward progress 1 and stops there at 20 instead
        // of passing it.
        Assert.Equal(20, curve.UpdateCurve(10f, 1f), 3);
        Assert.Equal(1f, curve.GetProgress());
        // From 0.2 toward target 0, a step of 0.1 gives progress 0.1; GetCurveValue(0.5) reads the
        // value at 0.5 without changing progress.
        curve.SetProgress(0.2f);
        curve.UpdateCurve(0.1f, 0f);
        Assert.Equal(0.1f, curve.GetProgress(), 4);
        Assert.Equal(15, curve.GetCurveValue(0.5f), 3);
        Assert.Equal(0.1f, curve.GetProgress(), 4);
        // With a third argument of 1, the transition reads 100 at once; without one, it reads the
        // start value 0.
        curve.StartTransition(0, 100, 1);
        Assert.Equal(100, curve.GetCurveValue(), 3);
        curve.StartTransition(0, 100);
        Assert.Equal(0, curve.GetCurveValue(), 3);
    }
}
