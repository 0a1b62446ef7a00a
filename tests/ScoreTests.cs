/*
 * Tests ScoreManager and ScoreResults on top of Level, where each score type has a limit of 1000
 * and the skill point bars are 1200 and 3000. They check how scores are summed and clamped, how
 * skill points, the saved hi score and the try count follow a result, the lines written to the
 * console, and how the results screen fills its bars and marks new skill points.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
    [Fact]
    public void ScoreManagerSumsScoresClampedToZeroAndTheirLimitSavesTheRunAndReportsIt()
    {
        Level();
        // Worked sum: Traps 750, Agility ends at 800 (logged as 80), Enemy 1400 capped at 1000, HP
        // -40 counted as 0, giving 2550 and two points; the log shows raw values in tenths and the
        // uncapped total 750+800+1400-40 = 2910.
        score.AddScore(ScoreType.Traps, 700);
        score.AddScore(ScoreType.Traps, 50);
        score.AddScore(ScoreType.Agility, -200);
        score.AddScore(ScoreType.Enemy, 1400);
        score.AddScore(ScoreType.HP, -40);
        score.AddScrapsChange("wing");
        score.AddScrapsChange("wing");
        score.AddScrapsChange("gun");
        // The original writer is restored in finally, so a throwing call does not leave later
        // tests writing into this buffer.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            score.CountAdditionalSkillPoint(score.GetSum(), true);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(1000, score.GetScore(ScoreType.Enemy));
        Assert.Equal(0, score.GetScore(ScoreType.HP));
        Assert.Equal(2550, score.GetSum());
        Assert.Equal(2550, PlayerPrefs.GetInt("Test_HiScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Test_Try"));
        Assert.Equal(2, GlobalPointManager.levelPoint[0]);
        Assert.Contains("ScoreDetail: Traps:75, Agility:80, Puzzle:0, PuzzleTime:0, Enemy:140, HP:-4, LevelName:Test, NumOfTryes:1", log.ToString());
        Assert.Contains("Score: Sum:2550, SumWithOutLimit:2910, SkillPoints:2", log.ToString());
        // Scrap uses are counted per name in first-seen order: wing twice, then gun once.
        Assert.Equal("wing_2;gun_1;", score.GetScrapsUsegeText());
    }

    [Fact]
    public void SkillPointsFollowTheLimitsAndALossGivesNone()
    {
        Level();
        // 1199 still earns one point while 0 earns none, and a loss earns none even at 5000.
        Assert.Equal(3, score.CountPoints(3000, true));
        Assert.Equal(2, score.CountPoints(1200, true));
        Assert.Equal(1, score.CountPoints(1199, true));
        Assert.Equal(0, score.CountPoints(0, true));
        Assert.Equal(0, score.CountPoints(5000, false));
    }

    [Fact]
    public void HiScoreIsSavedOnlyOnABetterWinAndOnlyTheGainIsHandedOn()
    {
        PlayerPrefs.SetInt("Test_HiScore", 1000);
        PlayerPrefs.SetInt("FreePoints", 4);
        Level();
        // From hi score 1000 and 4 free points: 900 is a lower win and 5000 a loss, so neither
        // saves; 3500 is worth 3 points against 1000's 1, so only the gain of 2 is added, 4 + 2 =
        // 6, and all three calls count as tries.
        score.CountAdditionalSkillPoint(900, true);
        score.CountAdditionalSkillPoint(5000, false);
        Assert.Equal(1000, PlayerPrefs.GetInt("Test_HiScore"));
        Assert.Equal(4, GlobalPointManager.freePoints);
        score.CountAdditionalSkillPoint(3500, true);
        Assert.Equal(3500, PlayerPrefs.GetInt("Test_HiScore"));
        Assert.Equal(3, GlobalPointManager.levelPoint[0]);
        Assert.Equal(6, GlobalPointManager.freePoints);
        Assert.Equal(3, PlayerPrefs.GetInt("Test_Try"));
    }

    [Fact]
    public void ScoreScreenFillsItsBarsShowsSkillPointsAndMarksTheNewOnes()
    {
        PlayerPrefs.SetInt("Test_HiScore", 300);
        Level();
        // The boss is needed for its BossFightSounds, whose AudioSource is expected to play once
        // ShowTitles runs.
        BossFightSounds titles = Boss(new Vector3(0, 0, 50)).GetComponent<BossFightSounds>();
        score.AddScore(ScoreType.Traps, 500);
        score.AddScore(ScoreType.PuzzleTime, 250);
        // With Traps 500 and PuzzleTime 250 the hi score becomes 1750; the second bar reads
        // 1000/1000 though nothing was added to it, and the third bar's limit is 2000, so 250/2000
        // = 0.125.
        ship.WinBossFight();
        Assert.True(results.scoreUI_root.activeSelf);
        Assert.True(results.scoreUI_root.GetComponent<Animation>().IsPlaying("stats_appear"));
        Run(2.5f);
        // Bars fill over time and one after another: at 2.5 s the first is between 0.4 and 0.5
        // while the second is still empty.
        Assert.InRange(results.sliders[0].value, 0.4f, 0.5f);
        Assert.Equal(0, results.sliders[1].value);
        Run(10);
        Assert.Equal("500/1000", results.scoreAndLimits[0].text);
        Assert.Equal("1000/1000", results.scoreAndLimits[1].text);
        Assert.Equal("250/2000", results.scoreAndLimits[2].text);
        Assert.Equal(0.125f, results.sliders[2].value, 2);
        Assert.Equal("1750", results.HiScore.text);
        Assert.True(results.skillPoints[1].GetComponent<Animation>().IsPlaying("skill_point_appear"));
        Assert.False(results.skillPoints[2].GetComponent<Animation>().IsPlaying("skill_point_appear"));
        Assert.False(results.skillPoints[0].GetComponent<Animation>().IsPlaying("skill_point_new"));
        // Mark 1 is flagged new and mark 0 is not, so the earlier 300 is treated as already worth
        // one point.
        Assert.True(results.skillPoints[1].GetComponent<Animation>().IsPlaying("skill_point_new"));
        results.ShowTitles();
        Assert.True(results.titles_root.activeSelf);
        Assert.True(titles.GetComponent<AudioSource>().isPlaying);
    }
}
