using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RoffoTests
{
    private static float Bar(Dictionary<string, string> show) { return HostRun.Fill(show, "resistanceBar"); }

    private static string[] Buttons(Dictionary<string, string> show)
    {
        return new[] { "forwardButton", "backButton", "firstButton", "secondButton", "thirdButton" }.Where(show.ContainsKey).ToArray();
    }

    [Fact]
    public void PlayerStartedRoffoRunsToAKnockdown()
    {
        string script = FightTests.FreePick(0, 1) + "wait 3\npress forwardButton\nwait 3\nrelease forwardButton\nshow\ntap thirdButton\n" +
            "wait 0.2\nshow\n" + HostRun.Watch(3) +
            string.Concat(Enumerable.Repeat("tap firstButton\nwait 0.7\nshow\n", 12)) +
            "wait 1.5\nshow\nwait 3.1\nshow\n" + string.Concat(Enumerable.Repeat("tap thirdButton\n", 10)) + "show\n" +
            string.Concat(Enumerable.Repeat("tap thirdButton\n", 150)) + HostRun.Watch(110);
        HostRun run = HostRun.Start(script);
        List<Dictionary<string, string>> shows = run.Shows;
        string timer = shows[0]["timer"];

        // Started: the timer holds, the bar at 0.5 replaces the health bars, only the first button stays.
        var started = shows[1];
        Assert.Equal(timer, started["timer"]);
        Assert.Equal(0.5f, Bar(started));
        Assert.False(started.ContainsKey("firstPlayerHealth"));
        Assert.Equal(new[] { "firstButton" }, Buttons(started));
        Assert.Equal(new[] { "Roffo Phase", "Ready", "Fight" }, run.Announcements.SkipWhile(a => a != "Roffo Phase").Take(3));

        // Prepare: its own timer, and punches move the bar by 0.01 within 0.4..0.6.
        List<Dictionary<string, string>> prepare = shows.Skip(8).Take(12).ToList();
        Assert.Contains(prepare, s => s["timer"] == "10");
        Assert.All(prepare, s => Assert.InRange(Bar(s), 0.4f, 0.6f));
        Assert.All(prepare, s => Assert.Equal(0f, Bar(s) * 100 % 1, 2));

        // Smash: only the third button, and each tap moves the bar 0.01 the player's way, past 0.6.
        Assert.Equal("Smash Phase", shows[20]["announcer"]);
        var smash = shows[21];
        Assert.Equal(new[] { "thirdButton" }, Buttons(smash));
        Assert.InRange(Bar(shows[22]) - Bar(smash), 0.085f, 0.105f);
        Assert.Contains(shows, s => s.ContainsKey("resistanceBar") && Bar(s) > 0.6f);

        // The bar favours the player: a knockdown. Then two timeouts lost to Kodo's greater health.
        List<string> said = run.Announcements.SkipWhile(a => a != "Smash").ToList();
        Assert.Equal(new[] { "Smash", "Daan", "You win", "Round 2", "Ready", "Fight", "Timeout", "You lose", "Final Round" }, said.Take(9));
        SaveProgress progress = run.Save().progress;
        Assert.Equal(1, progress.knockdowns);
        Assert.Equal(0, progress.knockdownsReceived);
        Assert.Equal(1, progress.losses);
    }

    [Fact]
    public void TheAIStartsARoffoOnceHurtAndChargesIn()
    {
        // A Hard AI may start one at half health; the player lands punches, then stands.
        string settings = "click hard\nSlider.set_value 60\nSettingsSelection.Save\n";
        string script = FightTests.FreePick(0, 2, settings) + "wait 3\npress forwardButton\nwait 2\nrelease forwardButton\n" +
            string.Concat(Enumerable.Repeat("tap firstButton\nwait 0.7\nshow\n", 20)) + HostRun.Watch(40, 0.25f);
        HostRun run = HostRun.Start(script, seed: "1");
        List<Dictionary<string, string>> shows = run.Shows;
        int roffo = shows.FindIndex(s => s["announcer"] == "Roffo Phase");
        Assert.True(roffo > 0, string.Join(",", run.Announcements));
        Assert.True(HostRun.Fill(shows[roffo - 1], "secondPlayerHealth") <= 0.5f);
        // Walking covers at most 0.25 between two looks; the charge covers far more.
        List<float> x = shows.Take(roffo).Select(s => HostRun.X(s, "Ramsi")).ToList();
        Assert.Contains(x.Zip(x.Skip(1), (a, b) => a - b), step => step > 0.6f);
        // Only the AI smashes, so the bar ends on its side.
        Assert.Equal(new[] { "Smash", "Daan", "You lose" }, run.Announcements.SkipWhile(a => a != "Smash").Take(3));
    }
}
