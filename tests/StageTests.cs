/*
 * Checks the stage objects and the round scoring inside this process rather than through a
 * separate host. The first test types scripts into Program.Command, steps frames with
 * Engine.Frame, and then inspects scene objects directly. The other tests build a bare
 * FightManager with NewFight, reach its private scoring methods through reflection, and check the
 * fields those methods leave behind. RoffoRuleTests reuses NewFight and adds the resistance bar
 * and camera pieces that the roffo methods touch. Both classes share the "in process" collection
 * because the engine's state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage's own objects and the scoring rules, looked at inside the host's process: the engine's
/// state is static, so these run one at a time and the host starts once.
/// </summary>
[Collection("in process")]
public class StageTests
{
    /// <summary>
    /// Runs each line through Program.Command in order, so a script built by FightTests.FreePick
    /// drives the live engine in this process.
    /// </summary>
    private static void Type(string script)
    {
        foreach (string line in script.Split('\n')) Program.Command(line);
    }

    [Fact]
    public void StageCameraFocusSceneryAndDancesRun()
    {
        // The variable is set before Program.Start, so whatever the host keeps under it begins in
        // a new, empty temporary directory.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("wrestling").FullName);
        Program.Start();
        // The short wait lets the stage's objects exist before the FindObjectOfType lookups below.
        Type(FightTests.FreePick(0, 1) + "wait 0.1");
        GameCam cam = UnityEngine.Object.FindObjectOfType<GameCam>();
        Transform focus = UnityEngine.Object.FindObjectOfType<FocusTargetGroup>().transform;
        FightManager fight = FightManager.Instance;
        Assert.Same(focus, cam.focusPoint);
        // Recorded so the test can later show the camera closed at least half this distance toward
        // initialPoint within 150 frames.
        float startDistance = Vector3.Distance(cam.transform.position, cam.initialPoint.position);

        // The scrolling texture steps its offset down by 0.03 and wraps from -1.5 to 1.32.
        Material material = UnityEngine.Object.FindObjectOfType<ScrollingTexture>().rend.sharedMaterial;
        List<float> offsets = new List<float>();
        // The wrap span is 1.32 - (-1.5) = 2.82, which is 94 steps of 0.03, so 150 frames are
        // enough to see at least one wrap.
        for (int i = 0; i < 150; i++)
        {
            Engine.Frame();
            offsets.Add(material.GetTextureOffset("_MainTex").y);
        }
        Assert.True(Vector3.Distance(cam.transform.position, cam.initialPoint.position) < startDistance / 2f);
        Assert.All(offsets, y => Assert.InRange(y, -1.5f, 1.32f));
        // The tolerance absorbs float rounding, and the wrap shows up as a jump of about +2.82,
        // hence the 2.5 threshold below.
        Assert.Contains(offsets.Zip(offsets.Skip(1), (a, b) => b - a), step => Math.Abs(step + 0.03f) < 1e-4f);
        Assert.Contains(offsets.Zip(offsets.Skip(1), (a, b) => b - a), step => step > 2.5f);

        // The dome's own mesh is turned inside out; the shared one stays as it was.
        MeshFilter dome = UnityEngine.Object.FindObjectOfType<ReverseNormals>().GetComponent<MeshFilter>();
        // Reading .mesh gives this renderer its own mesh instance, so flipping it leaves
        // sharedMesh untouched.
        Assert.Equal(-1f, dome.mesh.normals[0].y);
        // Each triangle has its first two indices swapped, (0,1,2) to (1,0,2) and (0,2,3) to
        // (2,0,3), which reverses the winding.
        Assert.Equal(new[] { 1, 0, 2, 2, 0, 3 }, dome.mesh.GetTriangles(0));
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, dome.sharedMesh.GetTriangles(0));

        // Medium is not a listed quality level, so the effects are off; the frame rate is shown.
        Assert.False(GameObject.FindObjectOfType<QualityEffects>() != null);
        Assert.Equal(new[] { "59" }, GUI.labels);

        // The player walks; the focus stays at the midpoint and the camera follows it at the start point's height.
        Type("press forwardButton\nwait 8\nrelease forwardButton\nwait 3");
        // Recomputed from both fighters after the walk, so a focus that lagged or was offset would
        // fail the 1e-4 check.
        Vector3 mid = (fight.firstPlayer.transform.position + fight.secondPlayer.transform.position) * 0.5f;
        Assert.True(Vector3.Distance(mid, focus.position) < 1e-4f);
        Assert.True(Math.Abs(cam.transform.position.x - focus.position.x) < 0.05f);
        // Compared to three decimals: the camera follows the focus sideways but keeps
        // initialPoint's height.
        Assert.Equal(cam.initialPoint.position.y, cam.transform.position.y, 3);

        // After the round both fighters dance the same dance.
        Type("wait 24");
        // By this point the round is over, so both animators should show the same danceType.
        Animator[] dancers = { fight.firstPlayer.GetComponent<Animator>(), fight.secondPlayer.GetComponent<Animator>() };
        Assert.All(dancers, a => Assert.True(a.GetBool("Extras")));
        Assert.All(dancers, a => Assert.True(a.GetBool("Dance" + fight.danceType)));

        // At a listed quality level the effects stay.
        Type("FightUIManager.Quit\nwait 0.5\nSettingsSelection.AddQuality\nModeSelection.Finish\nclick character0\n" +
            "WrestlerSelection.SetWrestler\nWrestlerSelection.SetWrestler\nWrestlerSelection.SelectStage\nwait 3.6");
        Assert.True(GameObject.FindObjectOfType<QualityEffects>() != null);
    }

    /// <summary>
    /// A fight with no scene around it, only a HUD component, and with maxRounds setting how many
    /// points end the match.
    /// </summary>
    internal static FightManager NewFight(int maxRounds)
    {
        FightManager fight = new GameObject("FightManager").AddComponent<FightManager>();
        fight.maxRounds = maxRounds;
        fight.uiScript = new GameObject("HUD").AddComponent<FightUIManager>();
        return fight;
    }

    /// <summary>
    /// Invokes a private instance method by name. Void or non-bool results read as false, and a
    /// misspelled name throws.
    /// </summary>
    private static bool Call(FightManager fight, string method)
    {
        object result = typeof(FightManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fight, null);
        return result is bool b && b;
    }

    [Fact]
    public void ADrawRoundScoresBothAndPointsStopAtTheRounds()
    {
        FightManager fight = NewFight(3);
        fight.winner = PlayerNumber.First;
        // A first-player win followed by a draw gives (2,1), because the draw adds a point to each
        // side.
        Call(fight, "UpdateEndRound");
        Assert.False(fight.IsFinalRound());
        fight.winner = PlayerNumber.None;
        Call(fight, "UpdateEndRound");
        Assert.Equal((2, 1), (fight.firstPlayerPoints, fight.secondPlayerPoints));
        // Not over yet, since neither side has reached maxRounds.
        Assert.False(Call(fight, "SetFinalWinner"));
        fight.winner = PlayerNumber.Second;
        Call(fight, "UpdateEndRound");
        // Two all, one short of three: the final round.
        Assert.True(fight.IsFinalRound());
        fight.firstPlayerPoints = 3;
        fight.winner = PlayerNumber.First;
        Call(fight, "UpdateEndRound");
        // The point stays at 3: points never pass maxRounds.
        Assert.Equal(3, fight.firstPlayerPoints);
        Assert.True(Call(fight, "SetFinalWinner"));
        Assert.Equal(PlayerNumber.First, fight.finalWinner);

        fight.winner = PlayerNumber.None;
        // The draw lifts the second player from 2 to 3 and the first player stays capped at 3, so
        // both have won and the result is a draw with no finalWinner.
        fight.secondPlayerPoints = 2;
        Call(fight, "UpdateEndRound");
        Assert.True(Call(fight, "SetFinalWinner"));
        Assert.True(fight.draw);
        Assert.Equal(PlayerNumber.None, fight.finalWinner);
    }

    [Fact]
    public void EndRoundPicksEitherDanceAndASecondKnockoutSoonAfterIsADraw()
    {
        FightManager fight = NewFight(2);
        HashSet<int> dances = new HashSet<int>();
        // Sixty knockouts give both dance values a chance to appear; koTime is reset each time so
        // every pass is judged as a lone knockout.
        for (int i = 0; i < 60; i++)
        {
            fight.koTime = 0f;
            fight.EndRound(PlayerNumber.Second, WinType.Knockout);
            dances.Add(fight.danceType);
        }
        Assert.Equal(new[] { 1, 2 }, dances.OrderBy(d => d));
        // The loser is passed in, so a loss by Second makes First the winner.
        Assert.Equal(PlayerNumber.First, fight.winner);
        // A second knockout half a second after the first, within minKoTime.
        fight.koTime = Time.time - 0.5f;
        fight.EndRound(PlayerNumber.First, WinType.Knockout);
        Assert.True(fight.draw);
        Assert.Equal(PlayerNumber.None, fight.winner);
    }
}

[Collection("in process")]
public class RoffoRuleTests
{
    /// <summary>
    /// Adds the resistance holder with its Animator, the bar Image at the given fill, and a camera
    /// with its own animator, since the roffo methods use these.
    /// </summary>
    private static FightManager Contest(float bar)
    {
        FightManager fight = StageTests.NewFight(2);
        fight.uiScript.resistanceHolder = new GameObject("resistanceHolder");
        fight.uiScript.resistanceHolder.AddComponent<Animator>();
        fight.uiScript.resistanceBar = new GameObject("resistanceBar").AddComponent<UnityEngine.UI.Image>();
        fight.uiScript.resistanceBar.fillAmount = bar;
        fight.camScript = new GameObject("GameCam").AddComponent<GameCam>();
        fight.camScript.animator = fight.camScript.gameObject.AddComponent<Animator>();
        return fight;
    }

    [Fact]
    public void PrepareHitsAreClampedAndHeldWithinTheBand()
    {
        FightManager fight = Contest(0.5f);
        // A hit from Second raises the bar and one from First lowers it. The step is clamped to
        // 0.005..0.01: 6.67 moves it +0.01, 0.001 moves it -0.005, and 0.007 moves it -0.007.
        fight.RoffoHit(40f / 6f, PlayerNumber.Second);
        Assert.Equal(0.51f, fight.uiScript.resistanceBar.fillAmount, 4);
        fight.RoffoHit(0.001f, PlayerNumber.First);
        Assert.Equal(0.505f, fight.uiScript.resistanceBar.fillAmount, 4);
        fight.RoffoHit(0.007f, PlayerNumber.First);
        Assert.Equal(0.498f, fight.uiScript.resistanceBar.fillAmount, 4);
        // Twenty full hits would move the bar 0.2, but it stops at the band's lower edge of 0.4.
        for (int i = 0; i < 20; i++) fight.RoffoHit(1f, PlayerNumber.First);
        Assert.Equal(0.4f, fight.uiScript.resistanceBar.fillAmount, 4);
    }

    [Fact]
    public void SmashesCountOnlyInTheSmashPhaseAndReachTheEnds()
    {
        FightManager fight = Contest(0.5f);
        fight.roffoMode = RoffoMode.Prepare;
        // Smashes during Prepare leave the bar where it is.
        fight.RoffoSmash(PlayerNumber.First);
        Assert.Equal(0.5f, fight.uiScript.resistanceBar.fillAmount, 4);
        fight.roffoMode = RoffoMode.Smash;
        // Fifty smashes of 0.01 already reach 1; the rest show the bar holding there.
        for (int i = 0; i < 60; i++) fight.RoffoSmash(PlayerNumber.First);
        Assert.Equal(1f, fight.uiScript.resistanceBar.fillAmount, 4);
        fight.RoffoSmash(PlayerNumber.Second);
        Assert.Equal(0.99f, fight.uiScript.resistanceBar.fillAmount, 4);
        fight.winner = PlayerNumber.First;
        // Once a winner is set, further smashes are ignored.
        fight.RoffoSmash(PlayerNumber.Second);
        Assert.Equal(0.99f, fight.uiScript.resistanceBar.fillAmount, 4);
    }

    /// <summary>
    /// The winner is the side the bar favours. The lopsided bars, 0.85 and 0.29, give knockdownType
    /// 2, and the nearer ones give 1.
    /// </summary>
    [Theory]
    [InlineData(0.85f, PlayerNumber.Second, PlayerNumber.First, 2)]
    [InlineData(0.7f, PlayerNumber.Second, PlayerNumber.First, 1)]
    [InlineData(0.35f, PlayerNumber.First, PlayerNumber.Second, 1)]
    [InlineData(0.29f, PlayerNumber.First, PlayerNumber.Second, 2)]
    public void AKnockdownGoesToTheSideTheBarFavoursStrongerWhenLopsided(float bar, PlayerNumber loser, PlayerNumber winner, int knockdown)
    {
        FightManager fight = Contest(bar);
        fight.EndRoffoSmash(loser);
        Assert.Equal(winner, fight.winner);
        Assert.Equal(knockdown, fight.knockdownType);
        Assert.Equal(WinType.Knockdown, fight.winType);
    }
}
