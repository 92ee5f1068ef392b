// Tutorials: the intro and main tutorial rows (GMTutorialUI), the nickname input, the checkpoint saves and a
// conditional tutorial.
using System;
using System.Linq;
using GMData;
using Xunit;

public class TutorialTests
{
    /// <summary>Touches the tutorial screen as the player would until cond holds.</summary>
    static bool TouchUntil(Func<bool> cond, float max = 60f)
    {
        return Play.Until(() =>
        {
            if (cond()) return true;
            if (Play.Find<GMTutorialUI>() != null) GameHost.Act("GMTutorialUI.Clk_ScrrenTouch");
            Play.Run(0.3f);
            return false;
        }, max);
    }

    /// <summary>
    /// An input that exists but is inactive in the hierarchy counts as absent, so callers wait
    /// until it is actually shown.
    /// </summary>
    static GMTutorialID_Input IdInput() { var i = Play.Find<GMTutorialID_Input>(); return i != null && i.gameObject.activeInHierarchy ? i : null; }

    [Fact]
    public void IntroAsksTheNameGreetsAndStartsTheMineWithTwoDwarves()
    {
        Play.Boot(false);
        Assert.True(TouchUntil(() => IdInput() != null));
        // The name is written straight into the label and then confirmed with OK, as a typed name
        // would be.
        IdInput().labelUI.text = "Bob";
        Play.Act("GMTutorialID_Input.Clk_OK");
        Assert.Equal("Bob", Player.Playdata.NickName);
        Assert.True(Play.Until(() => Play.Screen().Contains("Welcome Bob! Your dwarves are waiting in the mine."), 10f));
        Assert.True(TouchUntil(() => Play.Screen().Contains("Tap the blocks to help them!")));
        Assert.True(Play.Ready());
        Assert.True(GMIntro.IsIntro);   // played once the first checkpoint saves
        // Only non-null party slots are compared, so empty slots do not affect the expected two
        // ids.
        Assert.Equal(new[] { 10001, 10101 }, Player.party.GetPartyList.Where(c => c != null).Select(c => c.ID));
        Assert.True(Player.isTutorialOpen);
        // Touches go on until the tutorial closes, which leaves T_MINING as the end text.
        Assert.True(TouchUntil(() => !Player.isTutorialOpen, 10f));
        Assert.Equal("T_MINING", GMTutorialManager.tutorialEndTEXT);
    }

    /// <summary>
    /// Formats the current tutorial row as "type TargetID", such as "UIOpen Party Btn Sprite", so a
    /// wait can match one step exactly.
    /// </summary>
    static string Row { get { var r = GMDBData.instance._tutorialLoader.tutorialList[GMTutorialManager.TutorialIndex]; return r.type + " " + r.TargetID; } }

    /// <summary>A new player's first run up to the party step: the name, the mining step's swings, the party button.</summary>
    static void ToThePartyStep()
    {
        Play.Boot(false);
        Assert.True(TouchUntil(() => IdInput() != null));
        IdInput().labelUI.text = "Bob";
        Play.Act("GMTutorialID_Input.Clk_OK");
        // The mining step needs many touches, so it gets 120 seconds instead of the default 60.
        Assert.True(TouchUntil(() => Row == "UIOpen Party Btn Sprite", 120f));
        Play.Act("GMUIScene.Clk_Party");
        Assert.True(TouchUntil(() => Row == "CODE PartyChecked"));
    }

    [Fact]
    public void AQuitBeforeTheFirstCheckpointPlaysTheIntroAgain()
    {
        ToThePartyStep();
        // This reboot comes before any checkpoint save, so the intro asks for a name again.
        Play.Reboot(false);
        Assert.True(TouchUntil(() => IdInput() != null));
        IdInput().labelUI.text = "Again1";
        Play.Act("GMTutorialID_Input.Clk_OK");
        Assert.True(TouchUntil(() => Play.Screen().Contains("Tap the blocks to help them!")));
        // The new name replaces the first one, and the party comes out the same as before.
        Assert.Equal("Again1", Player.Playdata.NickName);
        Assert.Equal(new[] { 10001, 10101 }, Player.party.GetPartyList.Where(c => c != null).Select(c => c.ID));
    }

    [Fact]
    public void TheCardStepHandsTheWarriorsCardWhichTeachesTheSkillTheBattleStepUses()
    {
        ToThePartyStep();
        // These actions drag the warrior into party slot 0, then the worker into slot 1, in this
        // order.
        foreach (var a in new[] { "GMParty.Clk_MenuDwarfList_Warrior menuSprite 1", "GMDragObject.StartDragging @ 0", "GMDragObject.StopDragging _selectSlot 0",
            "GMParty.Clk_MenuDwarfList_Worker menuSprite 0", "GMDragObject.StartDragging @ 0", "GMDragObject.StopDragging _selectSlot 1" }) Play.Act(a);
        Assert.True(TouchUntil(() => Row == "UIOpen Inventory Btn Sprite"));
        Play.Act("GMUIScene.Clk_Inventory");
        Assert.True(TouchUntil(() => Row == "CODE NextWait"));
        Play.Act("GMCharacter.Clk_Tab_Skill");
        // "CODE NextWait" occurs at several steps, so save id 4 pins the wait to the card step.
        Assert.True(TouchUntil(() => Row == "CODE NextWait" && GMTutorialManager.TutoriaSaveID == 4));
        Assert.NotNull(GMInvenSlot.tutorialItemSlot);   // the hand points from the card
        Play.Act("GMDragInvenItem.StartDragging @ 0");
        Play.Act("GMDragInvenItem.StopDragging skill");
        Play.Act("GMInventorySkillInfo.Clk_LearnSkill");
        // Learning the card raises that character's skill 1 to level 1.
        Assert.Equal(1, Player.GetCharacter(10101).characterSkill[1].LEVEL);
        Assert.True(TouchUntil(() => Row == "CODE NextWait" && GMSceneManager.SceneMgr.BattleScene.gameObject.activeSelf));   // "Tap the skill button"
        Play.Act("GMBattleScene.Clk_Skill");
        // Save id 7 is reached once the tutorial battle is won.
        Assert.True(TouchUntil(() => GMTutorialManager.TutoriaSaveID == 7, 60f));   // the tutorial battle won
    }

    [Fact]
    public void AnEmptyNameShowsTheErrorAndTheIntroWaits()
    {
        Play.Boot(false);
        Assert.True(TouchUntil(() => IdInput() != null));
        var input = IdInput();
        input.labelUI.text = "";
        Play.Act("GMTutorialID_Input.Clk_OK");
        // After OK with an empty name and two seconds waited, the error shows, the input stays
        // open and the current row is still the Popup step.
        Play.Run(2f);
        Assert.True(input.ErrorMsg.activeSelf);
        Assert.True(input.gameObject.activeInHierarchy);
        Assert.Equal(GMTutorialTalkData.TYPE.Popup, GMDBData.instance._tutorialLoader.tutorialList[GMTutorialManager.TutorialIndex].type);
    }

    [Fact]
    public void TheLevelFiveTutorialEndsWithACheckpointSave()
    {
        Play.Boot();
        // The level, checkpoint and end text are saved and the game rebooted, so the level 5
        // tutorial starts from loaded state.
        Player.Playdata.LEVEL = 4;
        GMTutorialManager.TutoriaSaveID = 8;             // where the level 3 tutorial left off
        GMTutorialManager.tutorialEndTEXT = "T_LV5";
        GMSvData.UserSaveData.Save();
        Play.Reboot();
        Player.Playdata.TestAddExp();                    // level 5: the level-up popup
        Play.Run(3f);
        Play.Act("Popup.GMAnimationPopup.Clk_Close");
        Assert.True(Play.Until(() => Play.Screen().Contains("Level 5! Open My Info"), 5f));
        var button = GMTUtorialContainer.FindItem("MyInfo Btn Sprite").transform;
        Assert.True(TouchUntil(() => button.parent.name == "UI Panel"));   // the tutorial lifts the button and points at it
        Play.Act("GMUIScene.Clk_MyInfo");
        Assert.True(TouchUntil(() => !Player.isTutorialOpen));
        // Finishing this tutorial moves the checkpoint from 8 to 9, and the reboot below shows
        // that 9 and level 5 were saved.
        Assert.Equal(9, GMTutorialManager.TutoriaSaveID);

        Play.Reboot();
        Assert.Equal(9, GMTutorialManager.TutoriaSaveID);
        Assert.Equal(5, Player.Playdata.LEVEL);
    }

    [Fact]
    public void ATiredDwarfOpensTheTiredTutorialOnceWhichRestsTheDwarfAndIsSaved()
    {
        Play.Boot();
        Play.NoTutorials();
        // NoTutorials closes every tutorial, so only TIRED is reopened here.
        GMTutorialManager.GetTutorialData(GMTutorialManager.TutorialTermsType.TIRED).COMPLETE = false;
        Play.Party(10001);
        var dwarf = Player.party.GetPartyList[0];
        // Setting the stamina to 0.5 is what makes the tired tutorial open.
        dwarf.currentStats.Stamina = 0.5f;
        Assert.True(Play.Until(() => Player.isTutorialOpen, 10f));
        Assert.True(Play.Until(() => Play.Screen().Contains("Your dwarf is worn out."), 5f));
        Assert.True(TouchUntil(() => !Player.isTutorialOpen));
        // Closing the tutorial refills the dwarf's stamina to its maximum and clears its hospital
        // time.
        Assert.Equal(dwarf.maxStats.Stamina, dwarf.currentStats.Stamina);
        Assert.Equal(0f, dwarf.hospital_ST_Time);

        Play.Reboot();
        // After the reboot the tired tutorial is still marked as not pending, which shows that its
        // completion was saved.
        Assert.False(GMTutorialManager.IsTiredTutorial);
    }
}
