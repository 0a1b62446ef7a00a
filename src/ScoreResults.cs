/*
 * Runs the end-of-level results screen. ShowScore must be called first: it allocates the
 * per-slider arrays that Update reads, sets menuOpen, triggers the score manager's end-of-level
 * accounting and starts ShowProgressBars. That coroutine switches the sliders on one at a time,
 * and Update then eases each slider and its text toward the clamped category score. Afterwards the
 * coroutine plays one animation per earned skill point and highlights the points above the
 * previous best.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreResults : MonoBehaviour {

    public GameObject scoreUI_root;
    public GameObject titles_root;

    public Slider[] sliders;
    public Text[] scoreAndLimits;
    public GameObject[] skillPoints;
    public GameObject continueButton;

    
    /// <summary>
    /// Per-slider flags set by ShowProgressBars; Update animates only flagged sliders.
    /// </summary>
    private bool[] canUpdate;
    /// <summary>
    /// Displayed values that Update moves toward the real score, starting from 0.
    /// </summary>
    private float[] currentShowScore;

    public float speed = 10;
    private bool menuOpen = false;

    public Text HiScore;

  internal void ShowScore(bool win)
  {
      menuOpen = true;
      canUpdate = new bool[sliders.Length];
      currentShowScore = new float[sliders.Length];

      scoreUI_root.SetActive(true);

      // Runs before the coroutine. The coroutine relies on LastHiScore still holding the pre-level
      // best, because saving a new best writes only PlayerPrefs.
      ScoreManager.GetInstance().CountAdditionalSkillPoint(ScoreManager.GetInstance().GetSum(), win);

      StartCoroutine(ShowProgressBars(win));

      
  }

    public void ShowTitles()
    {
        SoundController.GetInstance().FadeInAmbient();
        titles_root.SetActive(true);
        BossFightSounds bossFightSounds = FindObjectOfType<BossFightSounds>();
        bossFightSounds.GetComponent<AudioSource>().PlayOneShot(bossFightSounds.titlesSound);
    }

  IEnumerator ShowProgressBars(bool win)
  {
      HiScore.text = string.Empty;

      SoundController.GetInstance().FadeInAmbient();
      scoreUI_root.GetComponent<Animation>().PlayQueued("stats_appear");
      SoundController.GetInstance().Play(SoundTypes.ScoreBars);

      // Lets stats_appear play before any bar starts; each bar then starts 0.333 s into its own
      // one-second slot.
      yield return new WaitForSeconds(1.833f);

      for (int i = 0; i < sliders.Length; i++)
      {
          yield return new WaitForSeconds(0.333f);
          canUpdate[i] = true;
          yield return new WaitForSeconds(0.666666f);
      }

      int wasPoints = ScoreManager.GetInstance().CountPoints(ScoreManager.GetInstance().LastHiScore, true);
      int currentPoints = ScoreManager.GetInstance().CountPoints(ScoreManager.GetInstance().GetSum(), win);

      // skillPoints needs at least as many entries as points earned, up to three.
      for (int i = 0; i < currentPoints; i++)
      {
          SoundController.GetInstance().Play(SoundTypes.ScoreSkillPoints);
          skillPoints[i].GetComponent<Animation>().PlayQueued("skill_point_appear");
          yield return new WaitForSeconds(1f);
      }

      HiScore.text = ScoreManager.GetInstance().GetSum().ToString();

      for (int i = 0; i < currentPoints; i++)
      {
          // Only points beyond the previous best get the new animation: wasPoints 1 and
          // currentPoints 3 mark indices 1 and 2.
          if ((i + 1) > wasPoints)
          {
              skillPoints[i].GetComponent<Animation>().PlayQueued("skill_point_new");
              yield return new WaitForSeconds(0.5f);
          }
      }
      
  }

    


	
	// Update is called once per frame
	void Update ()
    {
        if (menuOpen)
            for (int i = 0; i < sliders.Length; i++)
            {
                if (canUpdate[i])
                {
                    int score = 0;
                    int limit = 0;

                    // The slider index fixes the category; slider 2 shows Puzzle and PuzzleTime
                    // together against their combined limits.
                    switch (i)
                    {
                        case 0:
                            score = ScoreManager.GetInstance().GetScore(ScoreType.Traps);
                            limit = ScoreManager.GetInstance().GetScoreLimit(ScoreType.Traps);
                            break;
                        case 1:
                            score = ScoreManager.GetInstance().GetScore(ScoreType.Agility);
                            limit = ScoreManager.GetInstance().GetScoreLimit(ScoreType.Agility);
                            break;
                        case 2:
                            score = ScoreManager.GetInstance().GetScore(ScoreType.Puzzle) + ScoreManager.GetInstance().GetScore(ScoreType.PuzzleTime);
                            limit = ScoreManager.GetInstance().GetScoreLimit(ScoreType.Puzzle) + ScoreManager.GetInstance().GetScoreLimit(ScoreType.PuzzleTime);
                            break;
                        case 3:
                            score = ScoreManager.GetInstance().GetScore(ScoreType.Enemy);
                            limit = ScoreManager.GetInstance().GetScoreLimit(ScoreType.Enemy);
                            break;
                        case 4:
                            score = ScoreManager.GetInstance().GetScore(ScoreType.HP);
                            limit = ScoreManager.GetInstance().GetScoreLimit(ScoreType.HP);
                            break;
                        default:
                            break;
                    }

                    // Closes a fraction deltaTime*speed of the remaining gap each frame, about a
                    // sixth at 60 fps with speed 10. Mathf.Lerp clamps that fraction to 1, so a
                    // long frame just snaps to the score.
                    currentShowScore[i] = Mathf.Lerp(currentShowScore[i], score, Time.deltaTime * speed);

                    sliders[i].value = (currentShowScore[i]) / limit;

                    // Rounds up so the text reaches the exact score while the lerp is still
                    // closing the last fraction.
                    scoreAndLimits[i].text = Mathf.CeilToInt(currentShowScore[i]).ToString() + "/" + limit;
                }
            }  
	}
}
