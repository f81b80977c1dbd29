/*
 * Loads the main menu scene and checks the first-start route to the map, the Play and Exit
 * buttons, the lodge with its zoom animation and fades, the skill tree that spends saved points,
 * and the fullscreen toggle. Saved values are written after Play.Load has cleared them, so each
 * test sets the intro flag, level, points and ranks it starts with.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstStartGoesToTheMapLaterStartsShowTheMenu()
	{
		// intro 0 marks a first start: the menu goes straight to the map and saves intro as 1, so
		// the next load shows the menu itself.
		Play.Load("MainMenu", intro: 0);
		Host.Frame();
		Assert.True(Play.Shown("Countries"));
		Assert.False(Play.Shown("Menu"));
		Assert.Equal(1, PlayerPrefs.GetInt("intro"));

		Engine.LoadScene("MainMenu");
		Host.Wait(0.1f);
		Assert.True(Play.Shown("Menu"));
		Assert.False(Play.Shown("Countries"));
	}

	[Fact]
	public void PlayLoadsTheMap()
	{
		Play.Load("MainMenu");
		Host.Click("Play");
		Assert.True(Play.Shown("Countries"));
	}

	[Fact]
	public void ExitAsksYesReloadsTheMenuNoClosesTheQuestion()
	{
		Play.Load("MainMenu");
		Host.Click("Exit");
		Assert.True(Play.Shown("SecQuestion"));
		Host.Click("No");
		Assert.False(Play.Shown("SecQuestion"));

		MainMenu before = GameObject.Find("MainMenu").GetComponent<MainMenu>();
		Host.Click("Exit");
		Host.Click("Yes");
		// Yes reloads the scene, so the MainMenu found afterwards is a new instance.
		Assert.NotSame(before, GameObject.Find("MainMenu").GetComponent<MainMenu>());
		Assert.True(Play.Shown("Menu"));
		Assert.False(Play.Shown("SecQuestion"));
	}

	[Fact]
	public void LodgeOpensWithZoomFadesAndLevelAndClosesAfterOneSecond()
	{
		Play.Load("MainMenu");
		PlayerPrefs.SetInt("Level", 2);
		Host.Click("Lodge");
		// Opening the lodge plays world_zoom forward from its start; Back plays it in reverse from
		// its end, and the lodge image stays until a full second has passed.
		AnimationState zoom = GameObject.Find("World").GetComponent<Animation>()["world_zoom"];
		Assert.Equal(1, zoom.speed);
		Assert.Equal(0, zoom.time);
		Assert.False(Play.Shown("Menu"));
		// The level shown is the saved Level plus one, 2 becoming 3.
		Assert.Equal("Level: 3", Play.Text("LevelText"));
		Assert.Equal(1, GameObject.Find("LodgeImg").GetComponent<Image>().canvasRenderer.alpha);
		// The lodge image fades fully in and the button to 0.65; Back fades the button to 0.
		Assert.Equal(0.65f, GameObject.Find("Lodge").GetComponent<Image>().canvasRenderer.alpha);

		Host.Click("Back");
		Assert.Equal(-1, zoom.speed);
		Assert.Equal(zoom.length, zoom.time);
		Assert.Equal(0, GameObject.Find("Lodge").GetComponent<Image>().canvasRenderer.alpha);
		Host.Wait(0.9f);
		Assert.True(Play.Shown("LodgeImg"));
		Host.Wait(0.1f);
		Assert.False(Play.Shown("LodgeImg"));
		Assert.True(Play.Shown("Menu"));
	}

	[Fact]
	public void SkillTreeShowsRanksAndSpendsAPointOnIntroduce()
	{
		Play.Load("MainMenu");
		PlayerPrefs.SetInt("points", 1);
		Host.Click("Lodge");
		Host.Frame();
		Assert.Equal("Open Positions: 1", Play.Text("Positions"));
		// A locked rank reads ???, and each rank holds up to 3 points.
		Assert.Equal("Novice", Play.Text("SkillName0"));
		Assert.Equal("???", Play.Text("SkillName4"));
		Assert.Equal("0/3", Play.Text("SkillPoints0"));

		Host.Click("Skill3");
		Assert.Equal("The Knight", Play.Text("RankTitle"));
		Host.Click("Cancel");
		Assert.False(Play.Shown("RankInfo"));

		// Introduce spends the open position, saving points 0 and skill0 1; with no points left,
		// Skill1 cannot be introduced.
		Host.Click("Skill0");
		Host.Click("Introduce");
		Assert.Equal("1/3", Play.Text("SkillPoints0"));
		Assert.Equal("Open Positions: 0", Play.Text("Positions"));
		Assert.Equal(0, PlayerPrefs.GetInt("points"));
		Assert.Equal(1, PlayerPrefs.GetInt("skill0"));

		Host.Click("Skill1");
		Assert.False(GameObject.Find("Introduce").GetComponent<Button>().interactable);
	}

	[Fact]
	public void SkillTree_NamesUnlockAtFiveAndTenAndCapsStopIntroduce()
	{
		Play.Load("MainMenu");
		PlayerPrefs.SetInt("points", 3);
		// Ranks 0 and 1 hold 5 points in all, which unlocks Priest and Templar while SkillName6
		// stays locked; a locked rank opens no info, and a full rank at 3/3 takes no more.
		PlayerPrefs.SetInt("skill0", 3);
		PlayerPrefs.SetInt("skill1", 2);
		Host.Click("Lodge");
		Host.Frame();
		Assert.Equal("Priest", Play.Text("SkillName4"));
		Assert.Equal("Templar", Play.Text("SkillName5"));
		Assert.Equal("???", Play.Text("SkillName6"));
		Host.Click("Skill6");
		Assert.False(Play.Shown("RankInfo"));
		Host.Click("Skill0");
		Assert.True(Play.Shown("RankInfo"));
		Assert.False(GameObject.Find("Introduce").GetComponent<Button>().interactable);

		// These bring the total to 9, and introducing on Skill5 makes 10, which unlocks Major.
		PlayerPrefs.SetInt("skill2", 1);
		PlayerPrefs.SetInt("skill3", 2);
		PlayerPrefs.SetInt("skill4", 1);
		Host.Click("Skill5");
		Host.Click("Introduce");
		Assert.Equal("Major", Play.Text("SkillName6"));
	}

	[Fact]
	public void FullscreenTogglesOnAndOff()
	{
		Play.Load("MainMenu");
		bool before = Screen.fullScreen;
		// Each click flips Screen.fullScreen.
		Host.Click("Fullscreen");
		Assert.Equal(!before, Screen.fullScreen);
		Host.Click("Fullscreen");
		Assert.Equal(before, Screen.fullScreen);
	}
}
