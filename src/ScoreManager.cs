/*
 * Keeps per-category scores for the current level, turns their total into zero to three skill
 * points, and stores the best total and the attempt count in PlayerPrefs under keys built from the
 * loaded level name. Awake registers the static instance that GetInstance returns, so callers must
 * run after it. During play, AddScore and AddScrapsChange accumulate values. At the end,
 * CountAdditionalSkillPoint counts the attempt, reports any skill-point gain to
 * GlobalPointManager, saves a better winning total and sends the results to analytics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{

    #region limits

    public int AgilityBonus = 10000;

    /// <summary>
    /// Thresholds for CountPoints; with both left at 0, any winning score, even 0, earns three
    /// points.
    /// </summary>
    public int TwoPointLimit = 0;
    public int ThreePointLimit = 0;

    /// <summary>
    /// Inspector-set caps; GetScoreLimit expects an entry for every ScoreType it is asked about.
    /// </summary>
    public List<ScoreLimit> scoreLimits;

    #endregion

    /// <summary>
    /// Raw, unclamped totals; a category appears only through the Agility seed or its first
    /// AddScore.
    /// </summary>
    public Dictionary<ScoreType, int> currentScore;


    #region singleton construct

  public   Dictionary<string, int> scrapsUse;
    private static ScoreManager _scoreManager;

    public static ScoreManager GetInstance()
    {
        return _scoreManager;
    }

    #endregion

    public int LastHiScore;

    private int tryNum = 0;

    public bool showGuiMenu = false;

    void Awake()
    {
        GlobalPointManager.InitFromSave();

        _scoreManager = this;

        scrapsUse = new Dictionary<string, int>();
 
        currentScore = new Dictionary<ScoreType, int>();
        // Agility starts at its full limit rather than 0, so later AddScore calls for it adjust
        // down or up from the maximum.
        currentScore.Add(ScoreType.Agility, GetScoreLimit(ScoreType.Agility));

        LastHiScore = PlayerPrefs.GetInt(Application.loadedLevelName + "_HiScore", 0);

        tryNum = PlayerPrefs.GetInt(Application.loadedLevelName + "_Try", 0);
       
    }

    /// <summary>
    /// Negative values lower the total; nothing is clamped on write.
    /// </summary>
    public void AddScore(ScoreType scoreType, int score)
    {
        if (currentScore.ContainsKey(scoreType))
        {
            currentScore[scoreType] += score;
        }
        else
    {
          currentScore.Add(scoreType, score);
    }  
    }

    public int GetScoreLimit(ScoreType scoreType)
    {
        // Find returns null when no entry matches, and reading limit then throws a
        // NullReferenceException.
        return scoreLimits.Find(item => item.scoreType == scoreType).limit;
    }

     public int GetScore(ScoreType scoreType)
    {
          
           
         if (currentScore.ContainsKey(scoreType))
         {
              int limit = GetScoreLimit(scoreType);
              // Example: a raw 12500 with limit 10000 reads as 10000, and a raw -300 reads as 0.
              int score = Mathf.Clamp(currentScore[scoreType], 0, limit);         
              return score;
         }

    
         
         return 0;
    }

    public int GetSum()
    {
        int score = 0;

        // Only categories already in currentScore contribute, each clamped by GetScore.
        foreach (var item in currentScore) 
            score += GetScore(item.Key);
           

        return score;
    }

    public int GetSumWithoutLimit()
    {
        int score = 0;

        foreach (var item in currentScore)
        {
            Debug.Log(item.Key.ToString() + " - " + item.Value.ToString());
            score += item.Value; 
        }


        return score;
    }

    public void CountAdditionalSkillPoint(int SumScore,bool win)
    {
        showGuiMenu = true;

        AddTry();


        // The stored best is scored as a win because SaveHiScore is reached only for winning
        // totals.
        int lastCountPoints = CountPoints(LastHiScore, true);
        int countPoints = CountPoints(SumScore, win);

        // Only an improvement is reported, with dif as the extra points: a best worth 1 and a run
        // worth 3 give dif 2.
        if (countPoints > lastCountPoints)
        {
            int dif = countPoints - lastCountPoints;            
           GlobalPointManager.SetPointToLevel(UI_LevelMenu.CurrentSelectedLevel, countPoints, dif);
        }

        // LastHiScore itself is not updated here, so it keeps the value read in Awake.
        if (SumScore > LastHiScore && win)        
            SaveHiScore(SumScore);

         //---------------------------analytics----------------

        //---------------------------------score detail-----------------------------

        List<string> parametersA = new List<string>();
        
        // Casts each index to ScoreType, so this depends on the enum values running 0, 1, 2 and so
        // on.
        for(int i=0;i<Enum.GetNames(typeof(ScoreType)).Length;i++)
        {
            ScoreType type = (ScoreType)i;
            float score = currentScore.ContainsKey(type) ? currentScore[type] : 0 ;
            // Floored percentage of the limit, not clamped: 7500 of 10000 gives 75, and 12500
            // gives 125.
            int val = Mathf.FloorToInt(score / GetScoreLimit(type) * 100);
            parametersA.Add(type.ToString() + ":" + val.ToString());
        }
        parametersA.Add("LevelName:" + Application.loadedLevelName);
        parametersA.Add("NumOfTryes:" + tryNum.ToString());

        //------------------------------------score sums---------------------------------

        List<string> parametersB = new List<string>();
        parametersB.Add("Sum:" + SumScore);
        parametersB.Add("SumWithOutLimit:" + GetSumWithoutLimit());
       
        parametersB.Add("SkillPoints:" + countPoints);
        parametersB.Add("LevelName:"+ Application.loadedLevelName);
        parametersB.Add("NumOfTryes:" + tryNum.ToString());
        parametersB.Add("TwoPointsLimit:" + TwoPointLimit);
        parametersB.Add("ThreePointsLimit:" + ThreePointLimit);
        

        Statictic.LogEvent(Statictic.EventNames.ScoreDetail, parametersA.ToArray());
        Statictic.LogEvent(Statictic.EventNames.Score, parametersB.ToArray());

        //-------------------------------------------google-----------------------------

        GoogleAnalytics.Client.SendEventHit("GamePlay", "Score", "SumWithOutLimit", GetSumWithoutLimit(),true);
        GoogleAnalytics.Client.SendEventHit("GamePlay", "Score", "SumWithLimit", SumScore, true);
        GoogleAnalytics.Client.SendEventHit("GamePlay", "Score", "NumOfTryes", tryNum, true); 
    }

    void AddTry()
    {
        tryNum++;
        // Written without PlayerPrefs.Save; a later Save call or a normal quit flushes it.
        PlayerPrefs.SetInt(Application.loadedLevelName + "_Try",tryNum);
    }

    void SaveHiScore(int SumScore)
    {
        PlayerPrefs.SetInt(Application.loadedLevelName + "_HiScore", SumScore);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With TwoPointLimit 5000 and ThreePointLimit 8000: 9000 gives 3, 6000 gives 2, 3000 gives 1,
    /// and 0 gives 0. Any loss gives 0.
    /// </summary>
    public int CountPoints(int score,bool win)
    {
        int skillPoints = 0;

       
        if (win)
        {
            if (score >= ThreePointLimit)
                skillPoints = 3;

            else
            {
                if (score > 0)
                    skillPoints = 1;

                if (score >= TwoPointLimit && score < ThreePointLimit)
                       skillPoints = 2;
                       
                 
            }
        }


        return skillPoints;
    }

    void OnGUI()
    {

    }

    internal void AddScrapsChange(string key)
    {
        if (scrapsUse.ContainsKey(key))
            scrapsUse[key]++;
        else
            scrapsUse.Add(key, 1);
    }

    internal string GetScrapsUsegeText()
    {
        string result = string.Empty;

        if (scrapsUse != null)
        {

            foreach (var item in scrapsUse)
            {
                // Builds key_count pairs each ending in ';', so two uses of key A give "A_2;". The
                // result is empty when nothing was recorded.
                result += item.Key.ToString() + "_" + item.Value.ToString() + ";";
            }
           
        }

        return result;
    }
}

/// <summary>
/// Inspector-editable pair of a category and its cap.
/// </summary>
[Serializable]
public class ScoreLimit
{
    public ScoreType scoreType;
    public int limit;

}
