/*
 * Plays the game under xUnit through Program's Click, Tap and Wait, and checks the results by
 * querying the engine's active objects, PlayerPrefs and the Advertisement counter. Parallel runs
 * are disabled because the engine's objects, input, clock and prefs are static state shared by
 * every test. Time.time and Advertisement.shown keep counting across tests, so the tests that use
 * them compare against values read during the test. Helpers either run frames until a condition
 * holds or steer the bird through the gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the game does, played through the host's scenes from the main menu
// with nothing saved.
public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Program.Load(0);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so null here means hidden or unloaded.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);
    static Transform[] Named(string name) => Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == name).ToArray();
    /// <summary>
    /// The first active object tagged Player, which skips an inactive bird.
    /// </summary>
    static GameObject Bird => GameObject.FindWithTag("Player");
    static bool Flag(string name) => Bird.GetComponent<Animator>().GetBool(name);
    static string PointText => Find("PointText").GetComponent<Text>().text;
    static string Playing(GameObject o) => o.GetComponent<AudioSource>() is { isPlaying: true } audio ? audio.clip.name : null;
    /// <summary>
    /// Lists the parents of highlights active in the hierarchy, so a shop must be open for its
    /// items to appear here.
    /// </summary>
    static string[] Highlighted() => Named("LightContainer").Select(t => t.parent.gameObject.name).ToArray();

    static void Play()
    {
        Program.Click("PlayButton");
        Program.Click("ButtonCanvas");
    }

    static void WaitUntil(Func<bool> done)
    {
        // Gives up after 2000 frames (40 s of game time) without failing; the assertion that
        // follows then reports the unmet condition.
        for (int i = 0; i < 2000 && !done(); i++) Program.Wait(Program.Step);
    }

    // Keeps the bird in the next gap: a tap while it is below the gap's middle and falling (a tap's
    // force shows in the velocity a frame later, so never two frames running).
    static void Fly(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            // Picks the nearest PointZone whose x is still above -0.75. The zone sits where the
            // upper pillar is, six above the lower one, so the gap's middle is three below it: a
            // zone at y 2 gives a middle of -1. With no zone yet, the bird is held around 0.
            var zone = Named("PointZone").Where(z => z.position.x > -0.75f).OrderBy(z => z.position.x).FirstOrDefault();
            var middle = zone ? zone.position.y - 3 : 0;
            if (Bird.transform.position.y < middle && Bird.GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                Program.Tap();
                // The tap's frame also counts toward the 2000.
                i++;
            }
            Program.Wait(Program.Step);
        }
    }

    [Fact]
    public void MenuButtonsShowAndHidePanels()
    {
        Assert.True(Program.Click("SkinsButton"));
        Assert.NotNull(Find("SkinShop"));
        Program.Click("CloseSkinShop");
        Assert.Null(Find("SkinShop"));
        // A hidden shop item cannot be clicked, so no skin is saved and GetString returns its
        // default "".
        Assert.False(Program.Click("FlappyContainer"));
        Assert.Equal("", PlayerPrefs.GetString("Skin"));
    }

    [Fact]
    public void PlayButtonLoadsGameAndMenuButtonReturns()
    {
        Program.Click("PlayButton");
        Assert.NotNull(Find("GameScene"));
        Program.Click("MenuButton");
        Assert.Null(Find("GameScene"));
        Assert.NotNull(Find("PlayButton"));
    }

    [Fact]
    public void ChosenSkinIsSavedHighlightedAndFlown()
    {
        Program.Click("SkinsButton");
        Program.Click("FlappyContainer");
        Assert.Equal("Flappy", PlayerPrefs.GetString("Skin"));
        Assert.Equal(new[] { "FlappyContainer" }, Highlighted());
        Program.Click("CloseSkinShop");
        Program.Click("PlayButton");
        Assert.Equal(new[] { "BirdFlappy" }, Object.FindObjectsOfType<FlyScript>().Select(f => f.gameObject.name));
    }

    [Fact]
    public void ChosenBackGroundShowsInMenuAndGame()
    {
        Program.Click("BackGroundsButton");
        Program.Click("DesertContainer");
        Assert.Equal("desert", Find("BackGround").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Desert", PlayerPrefs.GetString("BackGround"));
        Assert.Equal(new[] { "DesertContainer" }, Highlighted());
        Program.Click("CloseBackGroundShop");
        Program.Click("PlayButton");
        Assert.Equal("desertTheme", Find("BackGround").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void BirdWaitsForStartThenFlapsWithinBounds()
    {
        Program.Click("PlayButton");
        Program.Tap();
        Program.Wait(1);
        // Until ButtonCanvas starts the game, neither frames nor a tap move the bird from 0.
        Assert.Equal(0f, Bird.transform.position.y);
        Program.Click("ButtonCanvas");
        Assert.Null(Find("MenuButton"));
        Assert.Null(Find("ButtonCanvas"));
        Program.Wait(0.6f);
        var y = Bird.transform.position.y;
        Program.Tap();
        Assert.True(Flag("IsSwing"));
        Assert.Equal("wing", Playing(Bird));
        Program.Wait(0.2f);
        Assert.False(Flag("IsSwing"));
        Assert.True(Bird.transform.position.y > y);
        for (int i = 0; i < 30; i++) Program.Tap();
        // Thirty taps in a row leave the bird clamped at maxY.
        Assert.Equal(Bird.GetComponent<FlyScript>().maxY, Bird.transform.position.y);
    }

    [Fact]
    public void PillarPairsComeEveryTwoSecondsAndGoAfterFifteenOrAtDeath()
    {
        Play();
        Fly(() => Named("Pillar").Length > 0);
        var spawned = Time.time;
        var pair = Named("Pillar").OrderBy(p => p.position.y).ToArray();
        // A new pair appears at x 6, with the lower pillar between -5 and -1.75 and the upper one
        // six higher.
        Assert.Equal(6f, pair[0].position.x);
        Assert.InRange(-pair[0].position.y, 1.75f, 5f);
        Assert.Equal(pair[0].position.y + 6, pair[1].position.y, 3);
        Assert.Equal(pair[1].position, Named("PointZone").Single().position);
        // Two seconds later a second pair has come, and the first has passed x 0.
        Fly(() => Time.time > spawned + 2.1f);
        Assert.Equal(4, Named("Pillar").Length);
        Assert.True(pair[0].position.x < 0);
        // The first pair stays until about 15 s after it appeared.
        Fly(() => Time.time > spawned + 14.9f);
        Assert.Contains(pair[0], Named("Pillar"));
        Fly(() => Time.time > spawned + 15.1f);
        Assert.DoesNotContain(pair[0], Named("Pillar"));
        WaitUntil(() => Flag("IsDie"));
        // Death clears every pillar and scoring zone.
        Assert.Empty(Named("Pillar"));
        Assert.Empty(Named("PointZone"));
    }

    [Fact]
    public void GroundScrollsInPiecesAndStopsAtDeath()
    {
        Program.Click("PlayButton");
        var first = Named("Ground").Single();
        WaitUntil(() => Named("Ground").Length == 2);
        Assert.Equal(-1.7f, first.position.x, 0.01f);
        // The second piece appears 10 to the right of the first, the width of the ground box.
        Assert.Equal(8.3f, Named("Ground")[1].position.x);
        WaitUntil(() => !Named("Ground").Contains(first));
        Assert.Equal(-8.3f, first.position.x, 0.01f);
        Program.Click("ButtonCanvas");
        WaitUntil(() => Flag("IsDie"));
        // After death the remaining piece no longer moves.
        var x = Named("Ground").Single().position.x;
        Program.Wait(1);
        Assert.Equal(x, Named("Ground").Single().position.x);
    }

    [Fact]
    public void FlyingThroughAGapScoresAndKeepsTheBestScore()
    {
        Play();
        Fly(() => PointText == "1");
        Assert.Equal("pointSong", Playing(Bird));
        // The best score is saved as soon as the point is scored, not only at death.
        Assert.Equal(1, PlayerPrefs.GetInt("Best Score"));
        WaitUntil(() => Flag("IsDie"));
        Program.Click("RestartButton");
        Assert.Equal("Last best score 1", PointText);
    }

    [Fact]
    public void ALowerScoreLeavesTheBestScore()
    {
        PlayerPrefs.SetInt("Best Score", 5);
        Play();
        Fly(() => PointText == "1");
        Assert.Equal(5, PlayerPrefs.GetInt("Best Score"));
    }

    [Fact]
    public void FallingOnTheGroundKillsTheBirdForGood()
    {
        Play();
        WaitUntil(() => Flag("IsDie"));
        Assert.Equal("die", Playing(Bird));
        Assert.NotNull(Find("RestartButton"));
        Program.Wait(1);
        // A dead bird lies at minY and ignores taps: no sound, no swing, and the start button is
        // gone.
        Assert.Equal(Bird.GetComponent<FlyScript>().minY, Bird.transform.position.y);
        Program.Tap();
        Assert.Null(Playing(Bird));
        Assert.False(Flag("IsSwing"));
        Assert.False(Program.Click("ButtonCanvas"));
    }

    [Fact]
    public void EveryThirdDeathShowsAnAd()
    {
        Program.Click("PlayButton");
        var adAt = new List<int>();
        // Six deaths in one run must show exactly two ads, three deaths apart, without assuming at
        // which death the count starts.
        for (int death = 0; death < 6; death++)
        {
            var shown = Advertisement.shown;
            Program.Click("ButtonCanvas");
            WaitUntil(() => Flag("IsDie"));
            if (Advertisement.shown > shown) adAt.Add(death);
            Program.Click("RestartButton");
        }
        Assert.Equal(2, adAt.Count);
        Assert.Equal(adAt[0] + 3, adAt[1]);
    }

    [Fact]
    public void MusicPlaysOnAndPlayerSoundFollowsTheBird()
    {
        // Longer than the 30-second music clip, so this checks that music is still playing after
        // one clip length.
        Program.Wait(31);
        Assert.Equal("music", Playing(Find("Music")));
        Play();
        var sound = Find("PlayerSound");
        Program.Wait(0.7f);
        Assert.Equal("wing", Playing(sound));
        WaitUntil(() => Flag("IsDie"));
        Assert.Equal("die", Playing(sound));
        Program.Wait(1);
        // A second later, the half-second die clip has ended.
        Assert.Null(Playing(sound));
    }
}
