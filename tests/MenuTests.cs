/*
 * Drives the menus end to end through HostRun, from the splash screen through save creation to the
 * versus screen and the stage it loads. Each test sends a command script, then checks the fields
 * printed by show, the scenes loaded or the save file on disk. Tests that pass one run's DataPath
 * to another start the host again on the same folder, which checks what survives between runs and
 * what a missing or unreadable save does.
 */
using System.IO;
using System.Linq;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashPlaysBgm3ThenOpensTheStartScreen()
    {
        // The shows fall at 0, 2.5 and 3.2 seconds, so the start screen must open after 2.5 s but
        // by 3.2 s.
        HostRun run = HostRun.Start("show\nwait 2.5\nshow\nwait 0.7\nshow\n");
        Assert.Equal("SplashScreen", run.Shows[0]["scene"]);
        Assert.Equal("Bgm3 volume 1.00 playing", run.Shows[0]["music"]);
        Assert.Equal("SplashScreen", run.Shows[1]["scene"]);
        Assert.Equal("StartScreen", run.Shows[2]["scene"]);
    }

    [Fact]
    public void NewGameRefusesAnEmptyNameThenCreatesTheSave()
    {
        // The first CreateSave comes before any name is typed. After the real one, the scene is
        // still loading at 2.5 s and is the main menu at 3.5 s.
        HostRun run = HostRun.Start("wait 3.2\nStartScreen.StartGame\nwait 1\nshow\nLoadingStartScreen.CreateSave\nwait 3.5\nshow\n" +
            "type username Alice\nLoadingStartScreen.CreateSave\nwait 2.5\nshow\nwait 1\nshow\n");
        Assert.Equal("LoadingStartScreen", run.Shows[0]["scene"]);
        Assert.Equal("Bgm3 volume 0.10 not playing", run.Shows[0]["music"]);
        Assert.True(run.Shows[0].ContainsKey("namePrompt"));
        Assert.False(run.Shows[0].ContainsKey("loadingText"));
        // An empty name: no file, the prompt stays.
        Assert.True(run.Shows[1].ContainsKey("namePrompt"));
        Assert.Equal("LoadingStartScreen", run.Shows[1]["scene"]);
        Assert.False(run.Shows[2].ContainsKey("namePrompt"));
        Assert.Equal("LoadingStartScreen", run.Shows[2]["scene"]);
        Assert.Equal("MainMenu", run.Shows[3]["scene"]);

        SaveData save = run.Save();
        Assert.Equal("Alice", save.username);
        // These are the defaults a new save starts with.
        Assert.Equal(1000, save.properties.money);
        Assert.Equal(DifficultyMode.Normal, save.config.difficultyMode);
        Assert.Equal(30f, save.config.matchTime);
        Assert.Equal(2, save.config.rounds);
        Assert.Equal(3, save.properties.wrestlerData.Count);
        Assert.Equal(3, save.properties.titleData.Count);
    }

    [Fact]
    public void AnExistingSaveSkipsThePromptUntilItIsDeleted()
    {
        HostRun first = HostRun.Start(HostRun.NewSave);
        // The folder already holds Alice's save, so StartGame goes straight to loading and reaches
        // the main menu within 3.5 s. DeleteSaveFile then removes the file from disk.
        HostRun second = HostRun.Start("wait 3.2\nStartScreen.StartGame\nwait 1\nshow\nwait 2.5\nshow\nSaveManager.DeleteSaveFile\n", first.DataPath);
        Assert.False(second.Shows[0].ContainsKey("namePrompt"));
        Assert.Equal("Loading...", second.Shows[0]["loadingText"]);
        Assert.Equal("MainMenu", second.Shows[1]["scene"]);
        Assert.False(File.Exists(first.SavePath));
        // With the file gone, a third run asks for a name again.
        HostRun third = HostRun.Start("wait 3.2\nStartScreen.StartGame\nwait 1\nshow\n", first.DataPath);
        Assert.True(third.Shows[0].ContainsKey("namePrompt"));
        // A save that can't be read asks for a name too, and the new save takes its place.
        File.WriteAllBytes(first.SavePath, Enumerable.Repeat((byte)7, 5000).ToArray());
        HostRun fourth = HostRun.Start("wait 3.2\nStartScreen.StartGame\nwait 0.5\nshow\ntype username Bob\nLoadingStartScreen.CreateSave\nwait 3.2\nshow\n", first.DataPath);
        Assert.True(fourth.Shows[0].ContainsKey("namePrompt"));
        // The new name shows in the header, so the unreadable file was replaced and not merged.
        Assert.Equal("Bob", fourth.Shows[1]["headerUsername"]);
        Assert.Equal("Bob", fourth.Save().username);
    }

    [Fact]
    public void ProfileShowsTheSaveAndTheTitlesEarned()
    {
        // NewSave ends on the main menu, so this is the only show.
        HostRun run = HostRun.Start(HostRun.NewSave + "show\n");
        var show = run.Shows[0];
        Assert.Equal("Alice", show["headerUsername"]);
        Assert.Equal("0 W 0 L", show["headerProgress"]);
        Assert.Equal("1,000 G", show["headerMoney"]);
        Assert.Equal("1,000 G", show["money"]);
        Assert.Equal("WINS: 0", show["wins"]);
        Assert.Equal("KDs Received: 0", show["knockdownsReceived"]);
        // Only the title with no requirements is earned, and it is the one shown.
        Assert.Equal("Rookie", show["headerTitle"]);
        Assert.Equal("Rookie", show["title"]);
        Assert.Equal(new[] { true, false, false }, run.Save().properties.titleData.Select(t => t.done));
    }

    [Fact]
    public void ShopSellsWhatTheMoneyCoversAndRefusesTheRest()
    {
        // Trace: the 1,000 G start less 600 G for the gloves leaves 400 G, and 400 G is too little
        // for item 2.
        HostRun run = HostRun.Start(HostRun.NewSave + "Shop.SetItem 1\nshow\nShop.BuyItem\nshow\nShop.SetItem 2\nShop.BuyItem\nshow\n");
        Assert.Equal("Gloves", run.Shows[0]["itemName"]);
        Assert.Equal("Padded gloves.", run.Shows[0]["itemDescription"]);
        Assert.Equal("600 G", run.Shows[0]["itemCost"]);
        Assert.Equal("400 G", run.Shows[1]["headerMoney"]);
        // The belt costs 1,500: refused, nothing changes.
        Assert.Equal("1,500 G", run.Shows[2]["itemCost"]);
        Assert.Equal("400 G", run.Shows[2]["headerMoney"]);

        // A fresh run reads the purchase back, so buying wrote the save with no separate save
        // command.
        HostRun again = HostRun.Start(HostRun.Continue + "show\n", run.DataPath);
        Assert.Equal("400 G", again.Shows[0]["headerMoney"]);
        SaveData save = again.Save();
        Assert.Equal(400, save.properties.money);
        // Single also checks that the refused belt added no entry.
        PlayerItem item = Assert.Single(save.properties.inventory);
        Assert.Equal(1, item.itemID);
        Assert.Equal(1, item.amount);
    }

    [Fact]
    public void SettingsChangeAndAreKeptOnlyOnceSaved()
    {
        // Trace: a slider value of 99 shows 60 and 10 shows 30, then 45 stays. Quality starts at
        // Medium, one AddQuality gives High, and two MinusQuality give Low. Difficulty and rounds
        // are clicked before Save, while SetRounds 2 comes after it.
        HostRun run = HostRun.Start(HostRun.NewSave + "show\nSlider.set_value 99\nshow\nSlider.set_value 10\nshow\nSlider.set_value 45\n" +
            "SettingsSelection.AddQuality\nshow\nSettingsSelection.MinusQuality\nSettingsSelection.MinusQuality\nshow\n" +
            "click hard\nclick secondRound\nSettingsSelection.Save\nSettingsSelection.SetRounds 2\n");
        Assert.Equal("30", run.Shows[0]["matchTime"]);
        Assert.Equal("Medium", run.Shows[0]["quality"]);
        // The match time is held to 30..60.
        Assert.Equal("60", run.Shows[1]["matchTime"]);
        Assert.Equal("30", run.Shows[2]["matchTime"]);
        Assert.Equal("High", run.Shows[3]["quality"]);
        Assert.Equal("Low", run.Shows[4]["quality"]);

        // The rounds set after Save stay in memory only.
        HostRun again = HostRun.Start(HostRun.Continue + "show\n", run.DataPath);
        Assert.Equal("45", again.Shows[0]["matchTime"]);
        SaveConfig config = again.Save().config;
        Assert.Equal(DifficultyMode.Hard, config.difficultyMode);
        // The saved value 3 comes from clicking secondRound before Save. The later SetRounds 2
        // never reaches the file.
        Assert.Equal(3, config.rounds);
        Assert.Equal(45f, config.matchTime);
    }

    [Fact]
    public void ModeSelectionSwitchesModesAndFinishesOnlyWithOne()
    {
        // Network mode 1 and 0 switch the panel between Ranked and Championship. Game mode 1 with
        // UpdatePanel shows Exhibition. Game mode 7 does not finish, so the scene stays MainMenu.
        // Game mode 1 then opens WrestlerSelection.
        HostRun run = HostRun.Start(HostRun.NewSave + "show\nModeSelection.SetNetworkMode 1\nshow\nModeSelection.SetNetworkMode 0\nshow\n" +
            "ModeSelection.SetGameMode 1\nModeSelection.UpdatePanel\nshow\nModeSelection.SetGameMode 7\nModeSelection.Finish\nwait 0.5\nshow\n" +
            "ModeSelection.SetGameMode 1\nModeSelection.Finish\nwait 0.5\nshow\nWrestlerSelection.TryWrestler 0\nWrestlerSelection.SetWrestler\n" +
            "WrestlerSelection.SetWrestler\nshow\n");
        Assert.Equal("Championship", run.Shows[0]["modeTitle"]);
        Assert.Equal("Ranked", run.Shows[1]["modeTitle"]);
        Assert.Equal("Championship", run.Shows[2]["modeTitle"]);
        Assert.Equal("Exhibition", run.Shows[3]["modeTitle"]);
        Assert.Equal("MainMenu", run.Shows[4]["scene"]);
        Assert.Equal("WrestlerSelection", run.Shows[5]["scene"]);
        // The free-pick mode was kept: one pick and a second press do not open the stages.
        Assert.False(run.Shows[6].ContainsKey("stageName"));
    }

    /// <summary>
    /// Game mode 1 is the one in which both fighters are picked by hand.
    /// </summary>
    private const string FreePick = HostRun.NewSave + "ModeSelection.SetGameMode 1\nModeSelection.Finish\n";

    [Fact]
    public void FreePickTakesTwoFightersAndAStage()
    {
        // Trace: character2 fills the first slot with Ramsi and character1 the second with Kodo.
        // After a cancel, the next press commits nothing. Then character0 gives Brutus, and the
        // stage list opens on Arena. Previous stays on Arena and two Nexts stop on Harbor. One
        // Previous returns to Arena before SelectStage.
        HostRun run = HostRun.Start(FreePick + "click character2\nshow\nWrestlerSelection.SetWrestler\nclick character1\nshow\n" +
            "WrestlerSelection.CancelWrestler\nWrestlerSelection.SetWrestler\nshow\nclick character0\nWrestlerSelection.SetWrestler\nWrestlerSelection.SetWrestler\nshow\n" +
            "WrestlerSelection.PreviousStage\nshow\nWrestlerSelection.NextStage\nWrestlerSelection.NextStage\nshow\nWrestlerSelection.PreviousStage\n" +
            "WrestlerSelection.SelectStage\nshow\n");
        Assert.Equal("Ramsi", run.Shows[0]["firstWrestlerName"]);
        Assert.Equal("image RamsiSprite fill 1.000", run.Shows[0]["firstPlayerAvatarHolder"]);
        Assert.Equal("Kodo", run.Shows[1]["secondWrestlerName"]);
        // The cancelled pick is not committed by the next press: the opponent is picked anew.
        Assert.False(run.Shows[2].ContainsKey("secondPlayerAvatarHolder"));
        Assert.Equal("Brutus", run.Shows[3]["secondWrestlerName"]);
        Assert.Equal("Arena", run.Shows[3]["stageName"]);
        // Browsing stops at both ends.
        Assert.Equal("Arena", run.Shows[4]["stageName"]);
        Assert.Equal("Harbor", run.Shows[5]["stageName"]);
        // No show follows SelectStage, so the scene list is checked instead.
        Assert.Equal("VersusScreen", run.Scenes.Last());
    }

    [Fact]
    public void CancelWithNoPickGoesBackToTheMenu()
    {
        // The first cancel only clears the unconfirmed pick and restores the prompt. The second
        // cancel, with nothing picked, returns to the main menu within 0.2 s.
        HostRun run = HostRun.Start(FreePick + "click character0\nWrestlerSelection.CancelWrestler\nshow\nWrestlerSelection.CancelWrestler\nwait 0.2\nshow\n");
        Assert.False(run.Shows[0].ContainsKey("firstPlayerAvatarHolder"));
        Assert.Equal("Choisir lutteur", run.Shows[0]["selectName"]);
        Assert.Equal("MainMenu", run.Shows[1]["scene"]);
    }

    [Fact]
    public void AutoPickTakesOneFighterAndTheModesFirstOpponent()
    {
        // With no game mode set, one confirmed pick (character0, Brutus) is enough. The second
        // press opens the stages, and the opponent comes from the mode.
        HostRun run = HostRun.Start(HostRun.NewSave + "ModeSelection.Finish\nclick character0\nWrestlerSelection.SetWrestler\n" +
            "WrestlerSelection.SetWrestler\nWrestlerSelection.SelectStage\nwait 0.5\nshow\n");
        Assert.Equal("VersusScreen", run.Shows[0]["scene"]);
        Assert.Equal("Brutus", run.Shows[0]["firstPlayerName"]);
        Assert.Equal("Kodo", run.Shows[0]["secondPlayerName"]);
    }

    [Fact]
    public void VersusScreenShowsBothFightersThenLoadsTheStage()
    {
        // Brutus and Kodo are picked, and one NextStage moves to Harbor. The versus screen is
        // still up at 3.3 s, and the stage is loaded by 3.7 s.
        HostRun run = HostRun.Start(FreePick + "click character0\nWrestlerSelection.SetWrestler\nclick character1\nWrestlerSelection.SetWrestler\n" +
            "WrestlerSelection.SetWrestler\nWrestlerSelection.NextStage\nWrestlerSelection.SelectStage\nwait 3.3\nshow\nwait 0.4\nshow\n");
        var versus = run.Shows[0];
        Assert.Equal("VersusScreen", versus["scene"]);
        Assert.Equal("image BrutusSprite fill 1.000", versus["firstPlayerAvatar"]);
        Assert.Equal("image KodoSprite fill 1.000", versus["secondPlayerAvatar"]);
        Assert.Equal("STAGE 1", versus["stageName"]);
        var stage = run.Shows[1];
        Assert.Equal("Harbor", stage["scene"]);
        Assert.Equal("Brutus", stage["firstPlayerName"]);
        Assert.Equal("Kodo", stage["secondPlayerName"]);
    }
}
