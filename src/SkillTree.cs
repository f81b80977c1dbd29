/*
 * Runs a skill-upgrade screen whose state lives in PlayerPrefs: a point pool under "points", and a
 * level "skillN" and cap "maxskillN" for each of seven skills. Start loads the points, seeds the
 * caps on first run, then refreshes the labels. IncSkill stores the chosen id, sets whether the
 * button can be used, and opens the info panel if that tier is unlocked. AddSkill then spends a
 * point on that stored id, so IncSkill must run before it. The total of all levels, worked out
 * during each refresh, unlocks the names and panel for ids 4–5 at 5 and for id 6 at 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillTree : MonoBehaviour {
	public Text positionsTxt;
	public Text[] talentPoints;
	public Text[] nameDisplay;
	public GameObject infoPanel;
	public Text infoTitle;
	public Text skillDesc;
	public Button introduceBtn;
	/// <summary>
	/// Cached copy of the saved point count, read by IncSkill when it sets the button state.
	/// </summary>
	private int points = 0;
	private int selectedSkill = 0;
	private int sumLvl1 = 0;
	
	// Use this for initialization
	void Start () {
		points = PlayerPrefs.GetInt("points");
		// A missing key reads as 0, so a zero cap on skill 0 marks a first run; the caps are
		// written once and then kept.
		if(PlayerPrefs.GetInt("maxskill0") == 0){
			InitMaxSkills();
		}
		UpdateSkills();
	}
	
	void InitMaxSkills(){
		PlayerPrefs.SetInt("maxskill0", 3);
		PlayerPrefs.SetInt("maxskill1", 3);
		PlayerPrefs.SetInt("maxskill2", 1);
		PlayerPrefs.SetInt("maxskill3", 2);
		PlayerPrefs.SetInt("maxskill4", 2);
		PlayerPrefs.SetInt("maxskill5", 3);
		PlayerPrefs.SetInt("maxskill6", 1);
	}
	
	void UpdateSkills(){
		positionsTxt.text = "Open Positions: "+points;
		// Each label shows level/cap, such as 2/3; the loop needs at least seven entries in
		// talentPoints.
		for(int i = 0; i < 7; i++){
			talentPoints[i].text = PlayerPrefs.GetInt("skill"+i)+"/"+PlayerPrefs.GetInt("maxskill"+i);
		}
		
		nameDisplay[0].text = "Novice";
		nameDisplay[1].text = "Minerval";
		nameDisplay[2].text = "Patriarch";
		nameDisplay[3].text = "Knight";
		// Reset before summing so repeated refreshes don't add up; levels 3,2,0,0,0,0,0 give 5,
		// which reveals Priest and Templar.
		sumLvl1 = 0;
		for(int i = 0; i < 7; i++){
			sumLvl1 += PlayerPrefs.GetInt("skill"+i);
		}
		if(sumLvl1 >= 5){
			nameDisplay[4].text = "Priest";
			nameDisplay[5].text = "Templar";
		}else{
			nameDisplay[4].text = "???";
			nameDisplay[5].text = "???";
		}
		if(sumLvl1 >= 10){
			nameDisplay[6].text = "Major";
		}else{
			nameDisplay[6].text = "???";
		}
	}
	
	public void IncSkill(int id){
		selectedSkill = id;
		introduceBtn.interactable = true;
		// The button stays disabled once the level reaches its cap or no points remain; skill 2 at
		// 1/1 can't be raised.
		if(PlayerPrefs.GetInt("skill"+id) >= PlayerPrefs.GetInt("maxskill"+id) || points < 1){
			introduceBtn.interactable = false;
		}
		// Ids 0–3 always open the panel; a locked id leaves it closed, but the title and text
		// below are still filled in.
		if(id<4){
			infoPanel.SetActive(true);
		}else if(id<6 && sumLvl1 >= 5){
			infoPanel.SetActive(true);
		}else if(id==6 && sumLvl1 >= 10){
			infoPanel.SetActive(true);
		}
		switch(id){
			case 0:
				infoTitle.text = "The Novice";
				skillDesc.text = "The Novice has the highest potential to rise the ranks of the Illuminati. He will increase your influence by 0.1/round for any country.";
				break;
			case 1:
				infoTitle.text = "The Minerval";
				skillDesc.text = "The Minerval's wisdom will help your country flourish. He will increase your start population by 3 million.";
				break;
			case 2:
				infoTitle.text = "The Patriarch";
				skillDesc.text = "The Partriarch uses his influence to control mass media. He will ensure +5 happiness for your people.";
				break;
			case 3:
				infoTitle.text = "The Knight";
				skillDesc.text = "The Knight embodies strength and honor. He will reduce the chance of civil war in your country by 25%.";
				break;
			case 4:
				infoTitle.text = "The Priest";
				skillDesc.text = "The Priest is sheduling and organizing the lodge's efforts. He will reduce any cooldowns on your political actions by 10%.";
				break;
			case 5:
				infoTitle.text = "The Templar";
				skillDesc.text = "The Templar is the Illuminati's flaming sword. He will increase any casualties fought by your countrie's army by 15%.";
				break;
			case 6:
				infoTitle.text = "The Illuminatus Major";
				skillDesc.text = "The Major is the hidden mastermind of the whole organization. He will allow you to use nuclear weapons without risking your relations ot other countries.";
				break;
		}
	}
	
	public void CancelSkill(){
		infoPanel.SetActive(false);
	}
	
	/// <summary>
	/// Adds one level to the id kept by the last IncSkill, takes one saved point, rereads it into
	/// the cache and redraws the labels.
	/// </summary>
	public void AddSkill(){
		infoPanel.SetActive(false);
		PlayerPrefs.SetInt("skill"+selectedSkill,PlayerPrefs.GetInt("skill"+selectedSkill)+1);
		PlayerPrefs.SetInt("points", PlayerPrefs.GetInt("points")-1);
		points = PlayerPrefs.GetInt("points");
		UpdateSkills();
	}
	// Update is called once per frame
	void Update () {
	
	}
}
