/*
 * These tests drive a scripted game run through HostRun and check what it recorded. Each test
 * builds a text script of commands (save setup, mode and fighter picks, waits, button presses and
 * "show" snapshots), starts it, and then asserts on the snapshots, the announcements, the scene
 * list and the final save. FreePick builds the shared start that reaches a free-pick fight, and
 * each test appends its own input after it. Snapshots are dictionaries keyed by UI element name,
 * read through HostRun.X and HostRun.Fill. Where a test passes a seed, the chance-driven outcomes
 * it asserts on repeat from run to run.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FightTests
{
    /// <summary>
    /// Indices that FreePick turns into "click character{n}" commands. The names match the keys the
    /// tests read back, so picking Kodo as opponent makes HostRun.X(s, "Kodo") valid.
    /// </summary>
    private const int Brutus = 0, Kodo = 1, Ramsi = 2;

    /// <summary>A new save, the free-pick mode, both fighters and the first stage, up to the stage's load.</summary>
    public static string FreePick(int player, int opponent, string settings = "")
    {
        // The settings text goes between the new save and mode selection, so a value such as
        // "Slider.set_value 60" applies before the fight starts. Each pick is a click followed by
        // SetWrestler, and the trailing wait lets the stage load before the caller's commands run.
        return HostRun.NewSave + settings + "ModeSelection.SetGameMode 1\nModeSelection.Finish\n" +
            $"click character{player}\nWrestlerSelection.SetWrestler\nclick character{opponent}\nWrestlerSelection.SetWrestler\n" +
            "WrestlerSelection.SetWrestler\nWrestlerSelection.SelectStage\nwait 3.6\n";
    }

    [Fact]
    public void FightStartsWithMusicAnnouncementsAndTheTimer()
    {
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + HostRun.Watch(5));
        Assert.Equal("Arena", run.Shows[0]["scene"]);
        Assert.Equal("Bgm2 volume 1.00 playing", run.Shows.Last()["music"]);
        Assert.Equal(new[] { "Round 1", "Ready", "Fight" }, run.Announcements);
        // SkipWhile drops any readings taken before the timer shows 30, and Distinct collapses
        // repeated readings. For example, 30, 30, 29, 29, 28 becomes 30, 29, 28.
        List<string> timer = run.Shows.Select(s => s["timer"]).SkipWhile(t => t != "30").Distinct().ToList();
        Assert.Equal(new[] { "30", "29", "28" }, timer);
    }

    [Fact]
    public void TheAIWaitsWalksUpPunchesAndBacksOff()
    {
        // Seed "1" fixes the AI's choices, so the positions asserted below come out the same on
        // every run.
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + HostRun.Watch(20, 0.25f), seed: "1");
        List<float> x = run.Shows.Select(s => HostRun.X(s, "Kodo")).ToList();
        // Still through the announcements, then up to the player standing at -2.5.
        Assert.All(x.Take(10), v => Assert.Equal(2.5f, v, 2));
        // This is the first snapshot where Kodo is left of -1.4, close to the player at -2.5. It
        // must come after the ten still snapshots taken during the announcements.
        int reached = x.FindIndex(v => v < -1.4f);
        Assert.True(reached > 10, string.Join(" ", x));
        // A later position right of -0.4 shows Kodo moving back out after reaching the player.
        Assert.Contains(x.Skip(reached), v => v > -0.4f);
        // Kodo walks slowly enough to keep its stamina, so what it spends goes on punches.
        Assert.Contains(run.Shows, s => HostRun.Fill(s, "secondPlayerStamina") < 0.95f);
    }

    [Fact]
    public void ButtonsWalkAndPunchForStamina()
    {
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + "wait 3\nshow\npress forwardButton\nwait 1\nshow\nwait 4\nrelease forwardButton\n" +
            "wait 1\nshow\ntap secondButton\nshow\ntap firstButton\nshow\n" +
            "wait 4\ntap firstButton\nwait 0.5\ntap firstButton\nwait 0.6\nshow\ntap secondButton\nshow\n");
        var start = run.Shows[0];
        var walked = run.Shows[1];
        Assert.True(HostRun.X(walked, "Brutus") > HostRun.X(start, "Brutus") + 0.5f);
        // One second of walking already leaves the stamina bar below 0.9.
        Assert.True(HostRun.Fill(walked, "firstPlayerStamina") < 0.9f);
        // Standing a second restores 1.8 stamina of 15: too little for an uppercut (3), which is refused.
        float rested = HostRun.Fill(run.Shows[2], "firstPlayerStamina");
        // Worked number: 1.8 / 15 = 0.12, which sits inside the range 0.11 to 0.13.
        Assert.InRange(rested, 0.11f, 0.13f);
        // This snapshot follows the refused uppercut tap. Stamina still rose from regeneration, so
        // nothing was spent.
        Assert.True(HostRun.Fill(run.Shows[3], "firstPlayerStamina") > rested);
        // A light punch takes 1.1.
        Assert.InRange(HostRun.Fill(run.Shows[3], "firstPlayerStamina") - HostRun.Fill(run.Shows[4], "firstPlayerStamina"), 0.07f, 0.075f);
        // Two chained light punches: the first one's end leaves the second running, so an uppercut is still refused.
        Assert.Equal(HostRun.Fill(run.Shows[5], "firstPlayerStamina"), HostRun.Fill(run.Shows[6], "firstPlayerStamina"));
    }

    [Fact]
    public void TimeoutGoesToMoreHealthAndALostMatchCountsDownToTheMenu()
    {
        // Standing still, every punch is blocked; Kodo has 120 health to Brutus's 100.
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + HostRun.Watch(95));
        // Brutus's health bar stays full on every Arena snapshot of both rounds.
        Assert.All(run.Shows.Where(s => s["scene"] == "Arena"), s => Assert.Equal(1f, HostRun.Fill(s, "firstPlayerHealth")));
        // Both rounds end in a lost timeout. The countdown from 8 to 0 follows before the run
        // returns to the menu.
        Assert.Equal(new[] { "Round 1", "Ready", "Fight", "Timeout", "You lose", "Round 2", "Ready", "Fight", "Timeout", "You lose",
            "8", "7", "6", "5", "4", "3", "2", "1", "0" }, run.Announcements.Take(19));
        Assert.Equal("MainMenu", run.Scenes.Last());
        SaveProgress progress = run.Save().progress;
        Assert.Equal(1, progress.losses);
        Assert.Equal(0, progress.wins);
        // A loss pays nothing, so the money stays at the new save's 1000, the same base the won
        // match below adds to.
        Assert.Equal(1000, run.Save().properties.money);
    }

    [Fact]
    public void AKeyDuringTheCountdownRestartsTheMatch()
    {
        // At 86 s the lost match is inside its countdown. The key press brings back the versus
        // screen for stage 1 against the same opponent, and 3.5 s later the Arena opens on "Round
        // 1".
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + "wait 86\nkey\nwait 1.2\nshow\nwait 3.5\nshow\n");
        Assert.Equal("VersusScreen", run.Shows[0]["scene"]);
        Assert.Equal("STAGE 1", run.Shows[0]["stageName"]);
        Assert.Equal("Kodo", run.Shows[0]["secondPlayerName"]);
        Assert.Equal("Arena", run.Shows[1]["scene"]);
        Assert.Equal("Round 1", run.Shows[1]["announcer"]);
    }

    [Fact]
    public void AWonMatchIsSavedWithItsReward()
    {
        // The picks are swapped, so the player is Kodo with 120 health and each timeout goes to
        // the player.
        HostRun run = HostRun.Start(FreePick(Kodo, Brutus) + HostRun.Watch(88));
        Assert.Equal(new[] { "Round 1", "Ready", "Fight", "Timeout", "You win", "Round 2", "Ready", "Fight", "Timeout", "You win" },
            run.Announcements.Take(10));
        // From the first Arena the scenes are one Arena load per round, then MainMenu.
        Assert.Equal(new[] { "Arena", "Arena", "MainMenu" }, run.Scenes.SkipWhile(s => s != "Arena"));
        SaveData save = run.Save();
        Assert.Equal(1, save.progress.wins);
        // Match reward 50, and the completion reward 50 on the mode's only match.
        Assert.Equal(1100, save.properties.money);

        // Won by a knockout, then a double knockout scores both: 2-1, a match won and paid as such.
        string fight = "wait 3\n" + string.Concat(Enumerable.Repeat("press forwardButton\nwait 1.5\nrelease forwardButton\n" +
            string.Concat(Enumerable.Repeat("tap firstButton\nwait 0.7\nshow\n", 6)), 11)) + HostRun.Watch(12);
        // The 60-second rounds leave room for eleven cycles of walking 1.5 s and six light punches
        // 0.7 s apart. Seed "2" fixes the knockout and the double knockout asserted next.
        HostRun settled = HostRun.Start(FreePick(Brutus, Ramsi, "Slider.set_value 60\nSettingsSelection.Save\n") + fight, seed: "2");
        Assert.Equal(new[] { "You win", "Round 2", "Ready", "Fight", "KO", "Draw" }, settled.Announcements.SkipWhile(a => a != "You win").Take(6));
        Assert.Equal("MainMenu", settled.Scenes.Last());
        save = settled.Save();
        // The double knockout gives the player the second point, so the save records one win and
        // no draw.
        Assert.Equal((1, 0, 0), (save.progress.wins, save.progress.losses, save.progress.draws));
        // Worked number: 1000 + 50 + 50 = 1100, the same pay as the timeout win above.
        Assert.Equal(1100, save.properties.money);
    }

    [Fact]
    public void AutoPickRunGoesThroughEveryOpponentToTheChampionship()
    {
        // Two runs in one session: the second starts again at the first opponent.
        string autoPickRun = "ModeSelection.Finish\nclick character1\nWrestlerSelection.SetWrestler\nWrestlerSelection.SetWrestler\n" +
            "WrestlerSelection.SelectStage\nwait 1\nshow\nwait 89\nshow\nwait 90\nshow\n";
        // Each run takes three snapshots: the first versus screen after 1 s, the second after 90 s
        // more, and the menu after a further 90 s. That is why run i's snapshots start at index 3
        // * i.
        HostRun run = HostRun.Start(HostRun.NewSave + autoPickRun + autoPickRun);
        // With i = 1 the loop checks snapshots 3 to 5, confirming the second run starts again at
        // Kodo on stage 1.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("VersusScreen", run.Shows[3 * i]["scene"]);
            Assert.Equal("STAGE 1", run.Shows[3 * i]["stageName"]);
            Assert.Equal("Kodo", run.Shows[3 * i]["secondPlayerName"]);
            Assert.Equal("VersusScreen", run.Shows[3 * i + 1]["scene"]);
            Assert.Equal("STAGE 2", run.Shows[3 * i + 1]["stageName"]);
            Assert.Equal("Ramsi", run.Shows[3 * i + 1]["secondPlayerName"]);
            Assert.Equal("MainMenu", run.Shows[3 * i + 2]["scene"]);
            Assert.Equal("Champion", run.Shows[3 * i + 2]["headerTitle"]);
        }
        // The header's win count carries across runs: 2 after the first run, 4 after the second.
        Assert.Equal("2 W 0 L", run.Shows[2]["headerProgress"]);
        Assert.Equal("4 W 0 L", run.Shows[5]["headerProgress"]);
        SaveData save = run.Save();
        Assert.Equal(2, save.progress.championships);
        Assert.Equal(2, save.progress.championshipWins);
        // 100 for each match won, and 500 on completing each run with 200 more for its unbroken streak.
        Assert.Equal(2800, save.properties.money);
        // All three title entries are marked done.
        Assert.Equal(new[] { true, true, true }, save.properties.titleData.Select(t => t.done));
    }

    [Fact]
    public void PauseHoldsTheFightAndIsRefusedDuringAnnouncements()
    {
        // The first pause comes at 1 s, during the announcements, and is refused. The second comes
        // at about 4 s and holds. Snapshots 1 and 2 are taken 2 s apart while paused.
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + "wait 1\nFightUIManager.Pause true\nshow\nwait 3\n" +
            "FightUIManager.Pause true\nwait 2\nshow\nwait 2\nshow\nFightUIManager.Pause false\nwait 2.5\nshow\n");
        Assert.False(run.Shows[0].ContainsKey("pauseTitle"));
        var paused = run.Shows[1];
        Assert.Equal("Paused", paused["pauseTitle"]);
        Assert.Equal("Bgm2 volume 0.10 not playing", paused["music"]);
        Assert.Equal(paused["timer"], run.Shows[2]["timer"]);
        var resumed = run.Shows[3];
        Assert.False(resumed.ContainsKey("pauseTitle"));
        Assert.Equal("Bgm2 volume 1.00 playing", resumed["music"]);
        // 2.5 s after resuming, exactly two whole seconds are gone from the shown timer.
        Assert.Equal(int.Parse(paused["timer"]) - 2, int.Parse(resumed["timer"]));
    }

    [Fact]
    public void PauseIsRefusedOnceTheRoundHasAWinner()
    {
        // At 34 s the 30-second first round has already been decided by timeout.
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + "wait 34\nFightUIManager.Pause true\nshow\n");
        Assert.False(run.Shows[0].ContainsKey("pauseTitle"));
    }

    [Fact]
    public void QuitLeavesTheFightAndQuitGameEndsTheProgram()
    {
        // Quit from the pause menu returns to MainMenu with Bgm3 playing. A second fight is then
        // entered and QuitGame is called before the final show.
        HostRun run = HostRun.Start(FreePick(Brutus, Kodo) + "wait 5\nFightUIManager.Pause true\nFightUIManager.Quit\nwait 0.5\nshow\n" +
            "ModeSelection.SetGameMode 1\nModeSelection.Finish\nclick character0\nWrestlerSelection.SetWrestler\nclick character1\n" +
            "WrestlerSelection.SetWrestler\nWrestlerSelection.SetWrestler\nWrestlerSelection.SelectStage\nwait 5\nFightUIManager.QuitGame\nshow\n");
        Assert.Equal("MainMenu", run.Shows[0]["scene"]);
        Assert.Equal("Bgm3 volume 1.00 playing", run.Shows[0]["music"]);
        // Only the first snapshot exists, so the show after QuitGame never ran.
        Assert.Single(run.Shows);
    }

    [Fact]
    public void PunchesLandOnlyMidAttackUntilAKnockout()
    {
        // 60 s rounds; the player walks up, then punches as often as stamina allows. Who falls is chance.
        string fight = "wait 3\npress forwardButton\nwait 2\nrelease forwardButton\n" +
            string.Concat(Enumerable.Repeat("tap firstButton\nwait 0.7\nshow\n", 50));
        // Seed "11" fixes who falls, so the KO-based assertions below repeat.
        HostRun run = HostRun.Start(FreePick(Brutus, Ramsi, "Slider.set_value 60\nSettingsSelection.Save\n") + fight, seed: "11");
        // The round is every snapshot taken before the first "KO" announcement.
        List<Dictionary<string, string>> round = run.Shows.TakeWhile(s => s["announcer"] != "KO").ToList();
        // Each landed punch takes the attacker's power: 25 of Brutus's 100, 20 of Ramsi's 80.
        Assert.All(round, s => Assert.Equal(0f, HostRun.Fill(s, "firstPlayerHealth") * 4 % 1, 3));
        Assert.All(round, s => Assert.Equal(0f, HostRun.Fill(s, "secondPlayerHealth") * 4 % 1, 3));
        Assert.Contains(round, s => HostRun.Fill(s, "secondPlayerHealth") < 1f);
        // The trail follows the bar down, to within one of its 25 steps.
        Assert.Contains(round, s => HostRun.Fill(s, "secondPlayerHealthTrail") < 1f);
        Assert.All(round, s => Assert.True(HostRun.Fill(s, "secondPlayerHealthTrail") >= HostRun.Fill(s, "secondPlayerHealth") - 0.011f));
        List<string> said = run.Announcements;
        int ko = said.IndexOf("KO");
        // If this fails, the message lists every announcement.
        Assert.True(ko > 0, string.Join(",", said));
        // The line after "KO" names the round's result, whichever fighter fell.
        Assert.Contains(said[ko + 1], new[] { "You win", "You lose", "Draw" });
        // A double knockout is a draw that scores both: one all, one short of two.
        Assert.Equal(said[ko + 1] == "Draw" ? "Final Round" : "Round 2", said[ko + 2]);
    }
}
