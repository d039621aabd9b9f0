/*
 * Plays the race scene with typed commands, input values and direct calls on the game's
 * components. It checks positions, timers, scores, sounds, saved statistics and which panels are
 * shown. Three helpers read the world: villager counts by tag, the house nearest the player's kill
 * point, and the four game-over labels. Tests step time and assert between steps, so bounds such
 * as an attack lasting between 2.4 and 2.6 seconds come from where those steps fall. Some tests
 * set component fields directly, such as scores, SecondsLeft or MaxFollowers, to reach a state
 * quickly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class RaceTests : GameTest
{
    /// <summary>
    /// Wandering villagers carry the Walker tag and those following a runner carry Follower, so a
    /// full count needs both.
    /// </summary>
    private static int Villagers(string tag = "Walker")
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }

    /// <summary>
    /// The house closest to the player's kill point is taken as the one the player's fire reaches
    /// from the starting position.
    /// </summary>
    private static Destructible HouseAhead()
    {
        Vector3 killPoint = Find("Player Kill Point").transform.position;
        return GameObject.FindGameObjectsWithTag("Destructible").OrderBy(h => Vector3.Distance(h.transform.position, killPoint)).First().GetComponent<Destructible>();
    }

    private static string[] GameOverLabels()
    {
        // Reads the labels through Text in the order the expected arrays list them.
        return new[] { "Label Score Total", "Label Score Best", "Label Score Average", "Label Place Final" }.Select(Text).ToArray();
    }

    [Fact]
    public void RaceStart_PlacesRunnersGivesAvatarsCountsDownAndSpawnsVillagers()
    {
        Set("Avatar", 3);
        Set("Team Colour", 1);
        Do("load Game Scene");
        var spawns = GameObject.FindGameObjectsWithTag("SpawnPointPlayer").Select(s => (s.transform.position.x, s.transform.position.z)).ToList();
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");
        // Positions are compared on x and z only. Four distinct matches mean each runner stands on
        // its own spawn point.
        Assert.Equal(4, runners.Select(r => (r.transform.position.x, r.transform.position.z)).Where(spawns.Contains).Distinct().Count());
        // Child 1 of a runner holds its avatar, so the player's avatar follows the saved Avatar 3.
        Assert.Equal("Avatar3(Clone)", Find("Player").transform.GetChild(1).name);
        Assert.All(runners, r => Assert.StartsWith("Avatar", r.transform.GetChild(1).name));
        Color[] colours = runners.Select(r => r.GetComponent<Runner>().TeamColour).ToArray();
        // The player's colour is the unlock manager's team colour at the saved index 1, and all
        // four runners differ.
        Assert.Equal(Get<UnlockManager>("Unlock Manager").TeamColours[1], Player.TeamColour);
        Assert.Equal(4, colours.Distinct().Count());
        Assert.Equal("120 SECS", Text("Label Time"));
        Do("wait 2.5");
        // Counted at 2.5 seconds over both tags, since some villagers may already have been picked
        // up.
        Assert.Equal(10, Villagers() + Villagers("Follower"));
        Do("wait 107.5");
        // 2.5 plus 107.5 is 110 seconds, leaving 10 of 120, and by then exactly one tick sound has
        // played.
        Assert.Equal("10 SECS", Text("Label Time"));
        Assert.Equal(new[] { "countdown tick" }, Host.Sounds.Where(s => s.Contains("tick")));
    }

    [Fact]
    public void SpawnFollowers_AddsTenAtMostUpToMaxFollowers()
    {
        Do("load Game Scene");
        Get<GameManager>("Game Manager").MaxFollowers = 13;
        // With every runner's collider off no villager is picked up, so all stay Walkers and the
        // counts show spawning alone.
        Array.ForEach(GameObject.FindGameObjectsWithTag("Runner"), r => r.GetComponent<BoxCollider>().enabled = false);
        Do("wait 5");
        Assert.Equal(10, Villagers());
        Do("wait 5");
        // The first five seconds bring 10. The next batch would make 20 but stops at the
        // MaxFollowers of 13.
        Assert.Equal(13, Villagers());
    }

    [Fact]
    public void PlayerControl_ASwipeMovesThePlayerAndTheCameraFollowsAndZoomsIn()
    {
        Do("load Game Scene");
        Vector3 start = Player.transform.position;
        Assert.True(Camera.main.fieldOfView > 85f);
        // A drag from screen y 200 to 300 with x unchanged, held two seconds before release,
        // should move the player over 5 along z and almost nothing along x.
        Do("touch 640 200 began", "wait 0.1", "touch 640 300 moved", "wait 2", "touch 640 300 ended", "wait 2");
        Vector3 moved = Player.transform.position - start;
        Assert.True(moved.z > 5f && Math.Abs(moved.x) < 0.01f);
        // The camera is expected 25 behind the player on z, to one decimal, with its field of view
        // narrowed from above 85 to between 60 and 61.
        Assert.Equal(Player.transform.position.z - 25f, Camera.main.transform.position.z, 1);
        Assert.InRange(Camera.main.fieldOfView, 60f, 61f);
    }

    [Fact]
    public void PlayerControl_KeysMoveAlongTheAxisAtAQuarterSpeedWhileAttacking()
    {
        Set("ControlMethod", (int)ControlMethod.KEYS);
        // Two seconds of full Horizontal input come first, so the measured half second runs at
        // full speed.
        Do("load Game Scene", "axis Horizontal 1", "wait 2");
        float x = Player.transform.position.x;
        Do("wait 0.5");
        float free = Player.transform.position.x - x;
        // Space starts an attack. The same half second is measured again and expected at 24 to 27
        // percent of the free distance.
        Do("key Space");
        x = Player.transform.position.x;
        Do("wait 0.5");
        Assert.InRange((Player.transform.position.x - x) / free, 0.24f, 0.27f);
        // Facing +x turns a transform's right vector to -z, so this checks the player turned
        // toward its travel.
        Assert.Equal(-1f, Player.transform.right.z, 3);
    }

    [Fact]
    public void PlayerControl_FollowFliesToTheTappedPointButNotFromTheTopQuarter()
    {
        Set("ControlMethod", (int)ControlMethod.FOLLOW);
        Do("load Game Scene", "wait 1");
        Vector3 start = Player.transform.position;
        // A press at y 700 lies in the top quarter and leaves the player in place. One at y 360,
        // right of centre at x 1100, moves it over 3 along x.
        Do("mouse 1100 700 down", "wait 1");
        Assert.Equal(start, Player.transform.position);
        Do("mouse 1100 360 down", "wait 1", "mouse 1100 360 up");
        Assert.True(Player.transform.position.x - start.x > 3f);
    }

    [Fact]
    public void Attack_StartsTheFireAndItsSoundHidesTheButtonAndStops()
    {
        Do("load Game Scene", "key Space", "wait 0.3");
        // The flames are the particle system on the first child of the avatar, which is the
        // player's child 1.
        ParticleSystem flames = Find("Player").transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>();
        Assert.True(Player.Attacking && flames.isPlaying);
        Assert.False(Shown("Button Attack"));
        Assert.Contains("fire breath", Host.Sounds);
        // By 2.6 seconds in all the attack has ended and the button is back.
        Do("wait 2.3");
        Assert.False(Player.Attacking || flames.isPlaying);
        Assert.True(Shown("Button Attack"));
        // ToggleAttack during an attack ends it early.
        Do("click Game Manager Attack", "wait 0.3", "click Player ToggleAttack");
        Assert.False(Player.Attacking || flames.isPlaying);
        // An attack started by ToggleAttack still runs at 2.4 seconds and has ended by 2.6.
        Do("click Player ToggleAttack", "wait 2.4");
        Assert.True(Player.Attacking && flames.isPlaying);
        Do("wait 0.2");
        Assert.False(Player.Attacking || flames.isPlaying);
    }

    [Fact]
    public void Destruction_BurnsTheHouseAheadForThePlayersPoints()
    {
        Do("load Game Scene");
        Destructible house = HouseAhead();
        // One 2.6-second attack leaves the house at 50 health, with a Fire clone as its first
        // child.
        Do("key Space", "wait 2.6");
        Assert.Equal(50f, house.Health);
        Assert.Equal("Fire(Clone)", house.transform.GetChild(0).name);
        Assert.Contains("fire crackle", Host.Sounds);
        Do("key Space", "wait 2.6");
        // A second attack ruins it: its tag turns to Rubble and the player scores 10 and leads.
        // The place label keeps a trailing space.
        Assert.Equal(("Rubble", "10", "1ST "), (house.tag, Text("Label Score"), Text("Label Place")));
        Assert.NotEmpty(GameObject.FindObjectsOfType<ParticleAutoDestroy>());
        Assert.Contains(Host.Sounds, s => s.StartsWith("explosion"));
        Do("wait 4");
        Assert.True(house == null);
    }

    [Fact]
    public void Destructible_CatchesFireOnceDiesOnceAndPaysTheLastAttacker()
    {
        Do("load Game Scene");
        Destructible house = Get<Destructible>("House 3-2");
        Dragon blue = Get<Dragon>("Dragon Blue");
        // Five hits of 25, the fourth by blue. Expecting one child, player 0 and blue 3.3 means
        // the kill is paid to blue alone and the player's hits earn nothing.
        Array.ForEach(new[] { Player, Player, Player, blue, Player }, attacker => house.TakeDamage(25f, attacker));
        Do("wait 1");
        Assert.Equal(1, house.transform.childCount);
        // Blue's score is rounded to two decimals so float error in the points cannot fail the
        // equality.
        Assert.Equal((0f, 3.3f), (Player.Score, (float)Math.Round(blue.Score, 2)));
    }

    [Fact]
    public void ComputerDragons_AttackTheNearestHouseThenFlyToTheNext()
    {
        Do("load Game Scene");
        Dragon blue = Get<Dragon>("Dragon Blue");
        Vector3 start = blue.transform.position;
        Do("wait 0.5");
        // Half a second in, blue is attacking without having moved from its start.
        Assert.True(blue.Attacking);
        Assert.Equal(start, blue.transform.position);
        Do("wait 5");
        // By 5.5 seconds its first house has paid 3.3, and two seconds more see it fly off.
        Assert.Equal(3.3f, blue.Score, 3);
        Do("wait 2");
        Assert.NotEqual(start, blue.transform.position);
        // After 107.5 more seconds every runner is expected at height 10.
        Do("wait 100");
        Assert.All(GameObject.FindGameObjectsWithTag("Runner"), r => Assert.Equal(10f, r.transform.position.y));
    }

    [Fact]
    public void Pause_EscapeTogglesTheMenuAndIsRefusedAfterTimeUp()
    {
        Do("load Game Scene", "key Escape");
        // Escape pauses and swaps the game UI for the menu; HideMenu reverses both.
        Assert.True(GameManager.Paused && Shown("Panel Menu") && !Shown("Panel Game UI"));
        Do("click Game Manager HideMenu");
        Assert.True(!GameManager.Paused && Shown("Panel Game UI"));
        Do("click UI Manager ShowHelp");
        Assert.True(Shown("Panel Help"));
        Do("key F1");
        // F1 hides the whole Canvas, and a second F1 brings it back for the rest of the test.
        Assert.False(Shown("Canvas"));
        Do("key F1");
        // SecondsLeft of 1 ends the race after one second, and Escape then must not open the menu
        // over the game over panel.
        Get<GameManager>("Game Manager").SecondsLeft = 1;
        Do("wait 1", "key Escape");
        Assert.True(Shown("Panel Game Over") && !Shown("Panel Menu"));
    }

    [Fact]
    public void TimeUp_SavesTheStatisticsAndShowsTheGameOver()
    {
        Do("load Game Scene");
        Player.Score = 25f;
        // Q ends the race at once. A lone score of 25 makes it the best, the average and first
        // place.
        Do("key Q");
        Assert.True(Shown("Panel Game Over"));
        Assert.Equal(new[] { "SCORE: 25", "BEST: 25", "AVERAGE: 25", "YOU CAME 1ST!" }, GameOverLabels());
        Assert.Equal((1, 25f, 1), (Pref("TotalGames"), PlayerPrefs.GetFloat("TotalScore"), Pref("CanSpin")));
        // A second Q and running past the 120 seconds must not save the statistics again, so
        // TotalGames stays 1.
        Do("key Q", "wait 121", "key Escape");
        Assert.Equal(1, Pref("TotalGames"));
        Assert.True(Shown("Panel Game Over"));
    }

    [Fact]
    public void TimeUp_FloorsTheAverageKeepsTheBestAndGrantsASpinOnlyForFirst()
    {
        PlayerPrefs.SetFloat("BestScore", 60f);
        PlayerPrefs.SetFloat("TotalScore", 100f);
        Set("TotalGames", 2);
        Set("CanSpin", 1);
        Do("load Game Scene");
        Player.Score = 40f;
        Get<Dragon>("Dragon Blue").Score = 50f;
        Do("key Q");
        // Best stays 60 over 40. The average is (100 + 40) / 3 = 46.67, floored to 46. Blue's 50
        // puts the player second, which clears the spin already held.
        Assert.Equal(new[] { "SCORE: 40", "BEST: 60", "AVERAGE: 46", "YOU CAME 2ND" }, GameOverLabels());
        Assert.Equal((3, 140f, 0), (Pref("TotalGames"), PlayerPrefs.GetFloat("TotalScore"), Pref("CanSpin")));
    }

    [Fact]
    public void GameOver_ShowsAnAdAboutHalfTheTimeOnlyAfterTwoGames()
    {
        Do("load Main Menu", "load Game Scene");
        UIManager uiManager = Get<UIManager>("UI Manager");

        for (int games = 2; games <= 3; games++)
        {
            Set("TotalGames", games);

            for (int i = 0; i < 20; i++)
            {
                // Twenty game overs for each count, each followed by 0.2 seconds. The video ad
                // count read from Host.Said is cumulative across both counts.
                uiManager.ShowGameOver(0f, 0f, 0f, 1);
                Do("wait 0.2");
            }

            // With TotalGames 2 no video ad is expected; at 3, between 5 and 15 of 20. The fixed
            // seed keeps the result repeatable.
            Assert.InRange(Host.Said.Count(s => s == "Ad shown: video"), games == 2 ? 0 : 5, games == 2 ? 0 : 15);
        }
    }

    [Fact]
    public void Again_GrantsASpinOnlyForFirstAndFadesToTheWheel()
    {
        Set("CanSpin", 1);
        // Again straight after loading, with no race finished, clears the spin held.
        Do("load Game Scene", "click UI Manager Again");
        Assert.Equal(0, Pref("CanSpin"));
        Do("load Game Scene");
        Player.Score = 10f;
        // With the player leading at 10, Again after Q grants a spin, and a second later the wheel
        // offers SPIN.
        Do("key Q", "click UI Manager Again", "wait 1");
        Assert.Equal(("Wheel", 1, "SPIN"), (Host.SceneName, Pref("CanSpin"), Text("Label Spin")));
    }

    [Fact]
    public void Boost_CostsFiveGemsAndDoublesTheSpeedForFiveSeconds()
    {
        Set("Gems", 4);
        // Four gems are short of five, so the Boost button stays and speed stays at 10.
        Do("load Game Scene", "click Game Manager Boost");
        Assert.True(Shown("Boost"));
        Assert.Equal(10f, Player.Speed);
        Set("Gems", 6);
        Do("click Game Manager Boost");
        // Six gems leave 1, speed doubles to 20 and the button hides until the five seconds run
        // out.
        Assert.Equal((1, 20f), (Pref("Gems"), Player.Speed));
        Assert.False(Shown("Boost"));
        Do("wait 5");
        Assert.Equal(10f, Player.Speed);
    }

    [Fact]
    public void Villagers_WanderUntilARunnerTouchesThemThenFollowIt()
    {
        Set("ControlMethod", (int)ControlMethod.KEYS);
        Do("load Game Scene", "wait 1.5");
        Follower villager = GameObject.FindObjectOfType<Follower>();
        // The third-nearest waypoint is taken. A second later the villager is expected 0.75 closer
        // to it, to two decimals.
        Vector3 waypoint = GameObject.FindGameObjectsWithTag("Waypoint").Select(w => w.transform.position)
            .OrderBy(w => Vector3.Distance(w, villager.transform.position)).ElementAt(2);
        float distance = Vector3.Distance(waypoint, villager.transform.position);
        Do("wait 1");
        Assert.Equal(distance - 0.75f, Vector3.Distance(waypoint, villager.transform.position), 2);

        GameObject player = Find("Player");

        // Each step steers the player toward the villager by feeding the offset's x and z as axis
        // values. This runs until the villager has a master, for at most 500 steps of 0.02
        // seconds.
        for (int i = 0; i < 500 && villager.Master == null; i++)
        {
            Vector3 way = villager.transform.position - player.transform.position;
            Do("axis Horizontal " + way.x, "axis Vertical " + way.z, "wait 0.02");
        }

        Do("wait 0.1");
        GameObject mark = villager.transform.GetChild(1).gameObject;
        // Child 1 of the villager is its mark, expected active and tinted in the player's team
        // colour.
        Assert.Equal((player, "Follower", true), (villager.Master, villager.tag, mark.activeSelf));
        Assert.Equal(Player.TeamColour, mark.GetComponent<Renderer>().material.color);
        // The mark's forward must point at the camera, the gap between the two unit vectors being
        // near 0 to two decimals.
        Assert.Equal(0f, Vector3.Distance((Camera.main.transform.position - mark.transform.position).normalized, mark.transform.rotation * Vector3.forward), 2);
        Assert.Contains("villager shout", Host.Sounds);
        Do("wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 2");
        Assert.False(mark.activeSelf);
        // After another second, then two with the player stopped, the mark is hidden and the
        // villager's agent stopped 1.5 to 2 from the player.
        Assert.True(villager.GetComponent<NavMeshAgent>().isStopped);
        Assert.InRange(Vector3.Distance(villager.transform.position, player.transform.position), 1.5f, 2f);
    }

    [Fact]
    public void ClearSight_FadesWhatStandsBeforeThePlayerAndBack()
    {
        Do("load Game Scene");
        // At (-50, 10, -52) the tree is expected faded, and at (10, 10, 28) it is expected back to
        // Standard.
        Find("Player").transform.position = new Vector3(-50f, 10f, -52f);
        Do("wait 2");
        // Reading material gives the renderer its own copy, and later reads return that copy until
        // a new one is assigned. So this reference can see the shader change back.
        Material tree = Get<Renderer>("Tree").material;
        Assert.Equal("Transparent", tree.shader.name);
        Assert.True(tree.color.a < 1f);
        Find("Player").transform.position = new Vector3(10f, 10f, 28f);
        Do("wait 2");
        Assert.Equal("Standard", tree.shader.name);

        Renderer leaves = Get<Renderer>("Leaves");
        Get<AutoTransparent>("Tree").BeInvisible();
        Assert.False(leaves.enabled);
        // Both a real 300 ms sleep and a simulated 0.06 seconds pass before the leaves are
        // expected to show again.
        Thread.Sleep(300);
        Do("wait 0.06");
        Assert.True(leaves.enabled);
    }

    [Fact]
    public void AudioHelpers_FadeUpDownAndOutAndRepeat()
    {
        Do("load Game Scene", "wait 0.1");
        AudioFader fader = Get<AudioFader>("Player");
        AudioSource source = Get<AudioSource>("Player");
        // Shortly after loading, the player's source plays at 0.25; one second fades it up to 1
        // and another back to 0.25.
        Assert.Equal(0.25f, source.volume);
        fader.FadeUp();
        Do("wait 1");
        Assert.Equal(1f, source.volume);
        fader.FadeDown();
        Do("wait 1");
        Assert.Equal(0.25f, source.volume);
        fader.Play();
        // Play followed at once by Stop leaves the source not playing at volume 0.
        fader.Stop();
        Do("wait 1");
        Assert.Equal((0f, false), (source.volume, source.isPlaying));
        Do("wait 7");
        // Over the whole test birdsong is expected exactly once.
        Assert.Single(Host.Sounds, s => s == "birdsong");
    }

    [Fact]
    public void Screenshot_KeyOneSavesANumberedPng()
    {
        Do("load Game Scene", "key Alpha1");
        string file = Path.GetFileName(Directory.GetFiles(".", "* Screenshot.png").Single());
        // The file is deleted before its name is checked, so a failed match leaves nothing behind.
        // Single requires exactly one such file.
        File.Delete(file);
        Assert.Matches(@"^\d+ Screenshot\.png$", file);
    }
}
