using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class MenuAndMovementTests
{
    [Fact]
    public void MainMenuWarnsThenStartsLevelOneOnAttack()
    {
        Boot(0);
        var warning = Find<MainMenu>("MainMenu").playWarning;
        // Attack before PlayGame is clicked must leave the menu in build index 0.
        Run("press Attack", "release Attack", "wait 0.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run("click MainMenu PlayGame");
        Assert.True(warning.activeSelf);
        // The decline button hides the warning again, so PlayGame must be clicked a second time
        // below.
        Run("click MainMenu PlayGameNoAccept");
        Assert.False(warning.activeSelf);
        // Attack while the warning shows loads build index 1, with Body named Fungus.
        Run("click MainMenu PlayGame", "press Attack", "wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Fungus", Body.name);
    }

    [Fact]
    public void MoveWalksLookTurnsAndGravityGrounds()
    {
        Boot(1);
        Vector3 start = Body.transform.position;
        Run("move 0 1", "wait 0.5", "move 0 0");
        // More than 2 units in 0.5 seconds means over 4 units per second along z.
        Assert.True(Body.transform.position.z > start.z + 2);
        // The huge negative vertical look must clamp the camera pitch to nearly straight down.
        Run("look 300 -100000", "wait 0.05", "look 0 0");
        Assert.True(Body.transform.forward.x > 0.5f);
        Assert.InRange(Camera.main.transform.forward.y, -1f, -0.99f);
        Put(Body, 0, 0, 4);
        // After one second, the body must rest at y 1 to two decimals and be grounded.
        Run("wait 1");
        Assert.Equal(1, Body.transform.position.y, 2);
        Assert.True(Body.GetComponent<CharacterController>().isGrounded);
    }
}
