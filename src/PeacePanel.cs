/*
 * Reveals a round's score breakdown one panel per second, then animates the XP bar and writes the
 * new XP, level and skill points to PlayerPrefs. XP beyond the next level's threshold is dropped,
 * so one round raises the level by at most one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PeacePanel : MonoBehaviour {

    public GameObject[] panels;
    public Text[] displays;
    public Text Level;
    public Image XPStatus;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowResults(string dif, int difScore, int survPercent, int survScore, int compt, int compScore, int score)
    {
        StartCoroutine(ScoreAnimation(dif, difScore, survPercent, survScore, compt, compScore, score));
    }

    IEnumerator ScoreAnimation(string dif, int difScore, int survPercent, int survScore, int compt, int compScore, int score)
    {
        int currentXP = PlayerPrefs.GetInt("XP") + score;
        // Threshold grows 1.4 times per level: level 0 needs 50 XP, level 3 needs 137.
        int xpNextLevel = Mathf.RoundToInt(50 * Mathf.Pow(1.4f, PlayerPrefs.GetInt("Level")));
        int currentLevel = PlayerPrefs.GetInt("Level") + 1;
        float progress = 100f * PlayerPrefs.GetInt("XP") / xpNextLevel;
        // Bar x is −396 + 4 × percent, so 0% sits at −396 and 100% at 4.
        XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-396 + progress * 4, XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
        bool lvlUp = false;

        if (currentXP >= xpNextLevel)
        {
            currentXP = xpNextLevel;
            lvlUp = true;
        }
        Level.text = "Level: " + currentLevel;

        yield return new WaitForSeconds(0.5f);

        panels[0].gameObject.SetActive(true);
        displays[0].text = "Difficulty: " + dif;
        displays[1].text = "XP: " + difScore;

        yield return new WaitForSeconds(1);

        panels[1].gameObject.SetActive(true);
        displays[2].text = "Survivors: " + survPercent + "%";
        displays[3].text = "XP: " + survScore;

        yield return new WaitForSeconds(1);

        panels[2].gameObject.SetActive(true);
        displays[4].text = "Competitors: " + compt;
        displays[5].text = "XP: " + compScore;

        yield return new WaitForSeconds(1);

        panels[3].gameObject.SetActive(true);
        displays[6].text = score.ToString("N0");

        yield return new WaitForSeconds(1);

        float fillTarget = 100 * ((float)currentXP / xpNextLevel);
        float fillStart = 100f * PlayerPrefs.GetInt("XP") / xpNextLevel;
        // Advances the bar one percent every 0.02 s from the saved XP to the new total.
        for (int i = Mathf.RoundToInt(fillStart); i < Mathf.RoundToInt(fillTarget); i++)
        {
            XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-396 + i * 4, XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            yield return new WaitForSeconds(0.02f);
        }

        panels[4].gameObject.SetActive(true);
        panels[5].gameObject.SetActive(true);

        if (lvlUp)
        {
            PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
            currentLevel += 1;
            Level.text = "Level: " + currentLevel;
            PlayerPrefs.SetInt("XP", 0);
            XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-396, XPStatus.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            // Points are granted only while the new displayed level is below 16, e.g. a stored 13
            // grants one and a stored 14 does not.
            if (currentLevel < 16)
            {
                PlayerPrefs.SetInt("points", PlayerPrefs.GetInt("points") + 1);
            }
        }
        else
        {
            PlayerPrefs.SetInt("XP", currentXP);
        }
    }
}
