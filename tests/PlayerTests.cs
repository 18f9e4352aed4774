/*
 * Checks the player end to end. xUnit makes a new instance for each test, so each test gets a
 * freshly loaded scene. Each test holds input on the shared Rewired player, advances Engine.Frame
 * in 0.05 s steps, and then asserts on the transform, pattern UI, skin, animator, stamina bar and
 * recorded events. Play copies the example's start-up, and the player does not respond to input
 * until Play has run.
 */
using GGJ2021;
using Rewired;
using UnityEngine;
using Xunit;

// Each test loads the example's scene and plays it through the player scripts, frame by frame.
public class PlayerTests
{
    private static readonly (string, float) Action = ("Action", 1), Left = ("SelectLeft", 1), Right = ("SelectRight", 1), Up = ("Vertical", 1);
    private readonly GameScene scene = GameScene.Load();
    private Vector3 Position => scene.player.transform.position;
    private string Pattern => scene.patternUI.texture.name;
    private bool Hidden => scene.camouflage.IsHidden;

    /// <summary>
    /// The input stays held for every frame of the run. The stub compares each frame with the one
    /// before, so a button counts as pressed only on the first frame.
    /// </summary>
    private static void Run(int frames, params (string, float)[] input)
    {
        ReInput.players.GetPlayer(0).Hold(input);
        for (var i = 0; i < frames; i++) Engine.Frame(GGJ2021.Program.Step);
    }

    private void Play(params (string, float)[] input)
    {
        Run(1);
        scene.manager.EnableControls();
        // Input given to Play is held for exactly one frame, which makes it a single press.
        Run(1, input);
    }

    private void HideOnLeavesWall()
    {
        // Three frames of walking toward the Leaves wall at x = 2, then Action held for ten
        // frames.
        Run(3, Up);
        Run(10, Action);
    }

    [Fact]
    public void StartsFrozenUntilControlsAreEnabled()
    {
        // Controls are not yet enabled, so input neither moves the player nor changes the pattern,
        // but the cursor is already locked and hidden.
        Run(5, Up, Right);
        Assert.Equal(0, Position.x);
        Assert.Equal("Leaves", Pattern);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Play(Up, Right);
        // Holding Right does not repeat the press, so the pattern advances one step only, from
        // Leaves to Bark.
        Run(4, Up, Right);
        Assert.True(Position.x > 1);
        Assert.Equal("Bark", Pattern);
    }

    [Fact]
    public void WalksAlongTheFlattenedCameraDirections()
    {
        Play();
        // The camera's right is (0, 0, -1) and its flattened forward is (0.894, 0, 0), so equal
        // Horizontal and Vertical move x and z in the asserted 0.894 : -1 ratio, with y unchanged.
        Run(4, ("Horizontal", 1), Up);
        Assert.Equal(0.894f, Position.x, 0.001f);
        Assert.Equal(0, Position.y);
        Assert.Equal(-1, Position.z, 0.001f);
        Assert.Equal(1, scene.animator.GetFloat("Speed"));
        // Speed falls back to 0 on the first frame with no input held.
        Run(1);
        Assert.Equal(0, scene.animator.GetFloat("Speed"));
    }

    [Fact]
    public void SelectsPatternsWithWrapAroundAndLeftWinsOverRight()
    {
        Play(Left);
        Assert.Equal("Stones", Pattern);
        // An empty frame releases the buttons, so the next hold counts as a fresh press.
        Run(1);
        Run(1, Right);
        Assert.Equal("Leaves", Pattern);
        Run(1);
        // Left wins when both are pressed, so Leaves goes to Stones rather than Bark.
        Run(1, Left, Right);
        Assert.Equal("Stones", Pattern);
        // The UI and the skin's _CamoTex hold the same texture object.
        Assert.Same(scene.patternUI.texture, scene.skin.GetTexture("_CamoTex"));
    }

    [Fact]
    public void HidesOnlyOnAWallInReachOfTheSelectedPattern()
    {
        // The player starts at the origin with both walls 2 away, so Action raises no event and
        // _Blend stays 0.
        Play(Action);
        Run(10);
        Assert.Empty(scene.heard);
        Assert.Equal(0, scene.skin.GetFloat("_Blend"));
        Play(Right);
        HideOnLeavesWall();
        // With Bark selected, the Leaves wall gives OnHideStart and Camo, but never Hidden; the
        // final event list shows the OnHideEnd that follows.
        Assert.False(Hidden);
        Assert.True(scene.animator.GetBool("Camo"));
        Run(10);
        Run(1, Left);
        Run(10, Action);
        Assert.True(Hidden);
        // On a matching wall the player settles at x = 1, facing -x, fully blended.
        Assert.Equal(1, Position.x, 0.001f);
        Assert.Equal(-1, scene.player.transform.forward.x, 0.001f);
        Assert.Equal(1, scene.skin.GetFloat("_Blend"));
        Assert.Equal(new[] { Events.OnHideStart, Events.OnHideEnd, Events.OnHideStart }, scene.heard);
    }

    [Fact]
    public void LeavesTheWallAfterItsStepOrAtOnceDuringTheApproach()
    {
        Play();
        HideOnLeavesWall();
        Run(1);
        // Hiding lasts one more frame without Action and then ends within nine, which clears Camo
        // and the blend.
        Assert.True(Hidden);
        Run(9);
        Assert.False(Hidden);
        Assert.False(scene.animator.GetBool("Camo"));
        Assert.Equal(0, scene.skin.GetFloat("_Blend"));
        Assert.Equal(Events.OnHideEnd, scene.heard[^1]);
        // A fresh press hides at once, and releasing it on the next frame leaves at once.
        Run(1, Action);
        Assert.True(Hidden);
        Run(1);
        Assert.False(Hidden);
        // Twelve frames of walking back show the player is free of the wall.
        Run(12, ("Vertical", -1));
        Assert.True(Position.x < 0.5f);
    }

    [Fact]
    public void StaminaDrainsOnTheWallAndForcesARelease()
    {
        Play();
        HideOnLeavesWall();
        // These 31 frames bring the bar to 0.5 ± 0.02; fifty more drain it and force the release.
        Run(31, Action);
        Assert.Equal(0.5f, scene.staminaBar.fillAmount, 0.02f);
        Run(50, Action);
        Assert.Equal(new[] { Events.OnHideStart, Events.OnHideEnd, Events.OnHideEndByForce }, scene.heard);
        Assert.Equal(new Color(1, 0, 0), scene.staminaBar.color);
        // Ninety frames (4.5 s) later, Action still raises nothing; after twenty more the bar is
        // green and Action hides again.
        Run(90);
        Run(1, Action);
        Assert.Equal(3, scene.heard.Count);
        Run(20);
        Assert.Equal(new Color(0, 1, 0), scene.staminaBar.color);
        Run(1, Action);
        Assert.Equal(Events.OnHideStart, scene.heard[^1]);
    }

    [Fact]
    public void WinsAtTheWinItem()
    {
        Play();
        // Walking along -x reaches the trigger once x ≤ -1.5; the player stops short of x = -2 and
        // the enemy is disabled.
        Run(20, ("Vertical", -1));
        Assert.Equal(new[] { Events.OnGameWin }, scene.heard);
        Assert.True(Position.x > -2);
        Assert.False(scene.enemy.enabled);
    }

    [Fact]
    public void LosingFreezesThePlayer()
    {
        Play();
        // The same broadcast that Program's Lose word sends: input is then ignored and the enemy
        // is disabled.
        Messenger.Broadcast(Events.OnGameLose);
        Run(5, Up, Right);
        Assert.Equal(0, Position.x);
        Assert.Equal("Leaves", Pattern);
        Assert.False(scene.enemy.enabled);
    }

    [Fact]
    public void QuitQuitsTheApplication()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        // One frame of Quit held is enough to raise Application.quitting.
        Play(("Quit", 1));
        Assert.True(quit);
    }
}
