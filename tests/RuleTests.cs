/*
 * Checks rules that the map tests leave alone: country naming, the vetoes that keep countries out
 * of war, war casualties, target checks, growing politic costs, restart after a defeat, peace
 * scoring and levels, the ticker's line handling, and happiness at zero wealth. Several tests set
 * fields or costs on live objects between frames to reach a state quickly, and the rest rests on
 * Play's fixed random seed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
	[Fact]
	public void CountriesCarryTheirBalancingNamesNotTheScenesNames()
	{
		Play.Load("WorldMap");
		// The scene's Country2 object is found only as Caldera, with ID 2.
		Assert.Null(GameObject.Find("Country2"));
		Assert.Equal(2, Play.Land("Caldera").ID);
		Host.Click("Begin");
		Host.Click("Caldera");
		Assert.StartsWith("Name: Caldera\n", Play.Text("Stats"));
	}

	[Fact]
	public void WarVetoes_TreatyAtThreeReachAndNeutralityKeepCountriesOutOfWar()
	{
		// The before action runs after the scene loads but before its first frame, moving Country4
		// far from the rest; Estmark is then checked as out of reach.
		Play.Load("WorldMap", before: () => GameObject.Find("Country4").transform.position = new Vector3(5000, 5000, 0));
		Host.Click("Begin");
		Host.Click("Galvania");
		Host.Click("Select");
		Host.Slide("GameSpeed", -2);
		Host.Wait(0.55f);
		CheckWars wars = Play.Wars;
		Country own = Play.Land("Galvania"), far = Play.Land("Estmark"), friend = Play.Land("Caldera");
		// Two Diplomacy calls make Caldera a treaty partner, and Option15 makes the player
		// neutral, which also ends its war with Hestia.
		wars.Diplomacy(friend);
		wars.Diplomacy(friend);
		wars.politicCosts[6] = 1;
		wars.politicCosts[15] = 1;
		Play.Against(6, "Hestia");
		Assert.Contains(own, Play.Land("Hestia").attackingCountries);
		Host.Click("Politics menu");
		Host.Click("Option15");
		Assert.Empty(Play.Land("Hestia").attackingCountries);
		Assert.Empty(own.attackedCountries);
		Play.Month();
		Assert.Contains("Caldera and Galvania sign a preace treaty.", Play.Text("ScrollerText"));

		bool otherWars = false;
		// Over 400 months the far country, the neutral player and the partner toward the player
		// stay out of war, while Caldera still fights someone at least once.
		for (int month = 0; month < 400; month++)
		{
			Play.Month();
			Assert.Empty(far.attackingCountries);
			Assert.Empty(far.attackedCountries);
			Assert.Empty(own.attackingCountries);
			Assert.DoesNotContain(own, friend.attackedCountries);
			otherWars |= friend.attackedCountries.Count > 0;
		}
		Assert.True(otherWars);
	}

	[Fact]
	public void WarCasualtiesFollowThePowerFactorAndTheDefendersLossIsCappedAt015()
	{
		PlayerPrefs.DeleteAll();
		// skill5 at rank 2 is saved after Load clears settings and before the first frame reads
		// it.
		Play.Load("WorldMap", before: () => PlayerPrefs.SetInt("skill5", 2));
		Host.Click("Begin");
		Host.Click("Caldera");
		Host.Click("Select");
		Host.Wait(0.55f);
		Play.Wars.politicCosts[6] = 1;
		Play.Against(6, "Dravonia");
		Country attacker = Play.Land("Caldera"), defender = Play.Land("Dravonia");
		Play.Month();
		Host.Wait(0.12f);
		// Clearing supporters and fixing power at 500 against 20 pins the casualties to the
		// formula below.
		defender.supportCountries.Clear();
		attacker.power = 500;
		defender.power = 20;
		long people = defender.people;
		// Casualties are 0.0001 of the people, held between 1,000 and 100,000, divided by the
		// terrain defence and times 1.3; for 50,000,000 people and a defence of 1 that is 5,000
		// times 1.3, or 6,500.
		float casualties = Mathf.RoundToInt(Mathf.Max(Mathf.Min(people * 0.00005f * 2, 100000f), 1000f) / defender.terrainDef * 1.3f);
		Play.Month();
		Assert.Equal(people - (long)casualties, defender.people);
		// The defender's power falls by 0.15 and no more, from 20 to 19.85.
		Assert.Equal(19.85f, defender.power, 3);
	}

	[Fact]
	public void TargetsMustBeOtherLivingCountries()
	{
		CheckWars wars = Play.Choose("Caldera");
		wars.politicCosts[5] = 1;
		Host.Click("Politics menu");
		Host.Click("Option5");
		long own = Play.Land("Caldera").people;
		// Clicking the own country or a dead one fires nothing, and the prompt stays open with its
		// action pending.
		Host.Click("Caldera");
		Assert.Equal(own, Play.Land("Caldera").people);
		Play.Land("Feralis").people = 0;
		Host.Click("Feralis");
		Assert.True(Play.Shown("SelectTarget"));
		Assert.Equal(1, wars.targetAction);
	}

	[Fact]
	public void GrowingPoliticCostsGoBackToTheirBaseOnRestart()
	{
		CheckWars wars = Play.Choose("Aurelia");
		// Option3 and Option14 grow by half when used, 10 to 15, and Option15 doubles, 10 to 20;
		// after a restart they are back at 100, 100 and 200.
		wars.politicCosts[3] = 10;
		wars.politicCosts[14] = 10;
		wars.politicCosts[15] = 10;
		Play.Month();
		Host.Click("Politics menu");
		Host.Click("Option3");
		Host.Click("Option14");
		Host.Click("Option15");
		Assert.Equal("Cost: 15", Play.Text("Cost3"));
		Assert.Equal("Cost: 15", Play.Text("Cost14"));
		Assert.Equal(20, wars.politicCosts[15]);
		Host.Click("Politics menu");

		// Zero people ends the game, and Restart is shown within a quarter of a second.
		Play.Land("Aurelia").people = 0;
		Host.Wait(0.25f);
		Host.Click("Restart");
		Host.Click("Aurelia");
		Host.Click("Select");
		Host.Wait(0.55f);
		Host.Click("Politics menu");
		Assert.Equal("Cost: 100", Play.Text("Cost3"));
		Assert.Equal("Cost: 100", Play.Text("Cost14"));
		Assert.Equal(200, wars.politicCosts[15]);
	}

	[Fact]
	public void PoliticsPanelJudgesCostsByTheInfluenceLeftAfterATargetedCharge()
	{
		Play.Choose("Caldera");
		Host.Slide("GameSpeed", 2);
		Play.Month();
		// After the charge for Option6, the influence left no longer covers Option15 or Option4,
		// but it still covers Option0.
		Play.Against(6, "Dravonia");
		Host.Click("Politics menu");
		Assert.False(GameObject.Find("Option15").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("Option4").GetComponent<Button>().interactable);
		Assert.True(GameObject.Find("Option0").GetComponent<Button>().interactable);
	}

	[Fact]
	public void RestartAfterADefeatClosesItsPanelsShowsInfluenceAndRunsEachCountryOncePerMonth()
	{
		CheckWars wars = Play.Choose("Feralis");
		wars.politicCosts[15] = 1;
		Host.Click("Politics menu");
		Host.Click("Option15");
		// The politics panel is still open when the defeat comes; Restart must close it and the
		// country info.
		Host.Click("Option10");
		Play.Land("Feralis").people = 0;
		Host.Slide("GameSpeed", 2);
		Host.Wait(0.25f);
		Host.Click("Caldera");
		Assert.True(Play.Shown("CountryInfo"));
		Host.Click("Restart");
		Assert.False(Play.Shown("Politics"));
		Assert.False(Play.Shown("CountryInfo"));
		Assert.True(Play.Shown("Influence"));

		Host.Click("Feralis");
		Host.Click("Select");
		Assert.True(Play.Land("Feralis").isPlayerCountry);
		Host.Click("Politics menu");
		Assert.Equal("Cost: 200", Play.Text("Cost15"));
		Assert.Equal("Cost: 100", Play.Text("Cost10"));
		Country other = Play.Land("Aurelia");
		other.birthBonus = 1000;
		// At 3 seconds a month, 6.2 seconds covers two months, and birthBonus going from 1000 to
		// 998 shows one step per country per month.
		Host.Wait(6.2f);
		Assert.Equal(998, other.birthBonus);
		Assert.StartsWith("Date: 03/01/", Play.Text("Year"));
	}

	[Fact]
	public void PeaceScoreHasAFloorOf50AndXpBelowTheThresholdIsKept()
	{
		Play.Choose("Aurelia");
		PlayerPrefs.SetInt("Level", 1);
		Country own = Play.Land("Aurelia");
		// With a tenth of the people left, the score stops at its floor of 50; from Level 1 that
		// stays under the threshold, so XP is saved as 50 and the level stays put.
		own.people = own.startPeople / 10;
		foreach (Country land in GameObject.Find("Countries").GetComponentsInChildren<Country>())
		{
			land.aggro = 0;
		}
		Play.Month();
		Host.Wait(9);
		Assert.Equal("50", Play.Text("Score"));
		Assert.Equal("XP: -100", Play.Text("CompetitorsXP"));
		Assert.Equal("Level: 2", Play.Text("PeaceLevel"));
		Assert.Equal(50, PlayerPrefs.GetInt("XP"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void LevelUpAtTheThresholdDropsSurplusXpAndStopsPointsAfterLevel15()
	{
		Play.Load("WorldMap");
		PeacePanel peace = Play.Wars.peaceImg.GetComponent<PeacePanel>();
		Play.Wars.peaceImg.SetActive(true);
		// From Level 13 with 3960 XP these results reach the threshold: level 14, XP dropped to 0,
		// one point; from 5550 XP the next level, 15, shows as 16 and gives no point.
		PlayerPrefs.SetInt("Level", 13);
		PlayerPrefs.SetInt("XP", 3960);
		peace.ShowResults("EASY", 200, 100, 500, 0, 0, 700);
		Host.Wait(9);
		Assert.Equal(14, PlayerPrefs.GetInt("Level"));
		Assert.Equal(0, PlayerPrefs.GetInt("XP"));
		Assert.Equal(1, PlayerPrefs.GetInt("points"));

		PlayerPrefs.SetInt("XP", 5550);
		peace.ShowResults("EASY", 200, 100, 500, 0, 0, 700);
		Host.Wait(9);
		Assert.Equal("Level: 16", Play.Text("PeaceLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("points"));
	}

	[Fact]
	public void TickerAppendsNewsAndPast350CharactersOrAfterClearTextStartsTheNextMessageAt705()
	{
		Play.Load("WorldMap");
		ScrollText ticker = GameObject.Find("ScrollerText").GetComponent<ScrollText>();
		RectTransform at = (RectTransform)ticker.transform;
		// Messages are wrapped in stars and joined; once the text passes 350 characters, the next
		// message starts again at 705.
		ticker.AttachText("A");
		ticker.AttachText("B");
		Host.Frame();
		Assert.StartsWith("*** A ***  *** B *** ", Play.Text("ScrollerText"));
		ticker.AttachText(new string('x', 360));
		Host.Wait(5);
		ticker.AttachText("C");
		// Attaching moves the text one speed step left of 705 at once.
		Assert.Equal(705 - ticker.speed, at.anchoredPosition.x);
		Host.Wait(1);
		Assert.StartsWith("*** C *** ", Play.Text("ScrollerText"));

		// ClearText empties the line and sets it back to 705.
		ticker.ClearText();
		Host.Frame();
		Assert.Equal("", Play.Text("ScrollerText"));
		Assert.Equal(705, at.anchoredPosition.x);
		ticker.AttachText("D");
		Assert.Equal(705 - ticker.speed, at.anchoredPosition.x);
		Host.Wait(4);
		Assert.StartsWith("*** D *** ", Play.Text("ScrollerText"));
	}

	[Fact]
	public void HappinessOfABrokeCountryIsClampedNotNaN()
	{
		Play.Choose("Caldera");
		Country broke = Play.Land("Dravonia");
		// Two months at zero wealth leave happiness a number between 0 and 500.
		broke.wealth = 0;
		Play.Month();
		Play.Month();
		Assert.False(float.IsNaN(broke.happiness));
		Assert.InRange(broke.happiness, 0, 500);
	}
}
