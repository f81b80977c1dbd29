/*
 * Drives the world map scene through Play and Host to check country choice, the monthly
 * simulation, politics, relations, the news ticker, camera control, layout and effects. Each test
 * begins with Play.Load or Play.Choose, which clear saved settings and seed the random generator
 * with the same value, so the costs, populations and ranges asserted here rest on that seed and on
 * the scene's tables. The tests share static engine state and run one at a time, as the assembly
 * attribute in Play requires.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	/// <summary>
	/// Reads the tint the map gave a country's image, finding the country object by its balancing
	/// name.
	/// </summary>
	static Color ColourOf(string country)
	{
		return GameObject.Find(country).GetComponent<Image>().color;
	}

	[Fact]
	public void BeginShowsTheSelectTitleAndColoursCountriesByDifficulty()
	{
		Play.Load("WorldMap");
		Host.Click("Begin");
		Assert.False(Play.Shown("Intro"));
		Assert.True(Play.Shown("SelectTitle"));
		// The colours are read after a short wait, not on the frame in which Begin was clicked.
		Host.Wait(0.1f);
		// Aurelia is full green, Caldera, which the next test shows as MEDIUM, a yellow, Feralis a
		// dark red, and Galvania keeps plain white.
		Assert.Equal(new Color(0, 1, 0), ColourOf("Aurelia"));
		Assert.Equal(new Color(1, 1, 0.1f), ColourOf("Caldera"));
		Assert.Equal(new Color(0.6f, 0, 0.01f), ColourOf("Feralis"));
		Assert.Equal(Color.white, ColourOf("Galvania"));
	}

	[Fact]
	public void InspectShowsTheTableValuesAndATapAboveTheStripCloseOrCancelHidesThem()
	{
		Play.Load("WorldMap");
		Host.Click("Begin");
		Host.Click("Caldera");
		// Population is printed with group separators and stat floats with two decimals, so a
		// force of 90 reads 90.00.
		Assert.Contains("Name: Caldera\nPopulation: 60,000,000\n", Play.Text("Stats"));
		Assert.Contains("Force: 90.00\nAggro: 4.50\n", Play.Text("Stats"));
		Assert.Equal("MEDIUM", Play.Text("DifficultyText"));
		Assert.Equal("2 / round", Play.Text("InfluenceText"));
		Assert.False(Play.Shown("SelectTitle"));

		// A tap at height 100 leaves the info panel open and one at height 300 closes it; Close
		// and Cancel each close it as well.
		Host.Tap(400, 100);
		Assert.True(Play.Shown("CountryInfo"));
		Host.Tap(400, 300);
		Assert.False(Play.Shown("CountryInfo"));
		Host.Click("Caldera");
		Host.Click("Close");
		Assert.False(Play.Shown("CountryInfo"));
		Host.Click("Caldera");
		Host.Click("Cancel");
		Assert.False(Play.Shown("CountryInfo"));

		// A system whose decimals use a comma reads the table's points as decimals too.
		CultureInfo system = CultureInfo.CurrentCulture;
		// A comma-decimal culture whose group separator is a dot is active only while the scene
		// loads, which is when the table is read; a parse that followed the current culture would
		// misread values such as 0.40 and 4.50.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		Play.Load("WorldMap");
		// The system culture is restored before any clicks, so only loading runs under the comma
		// culture.
		CultureInfo.CurrentCulture = system;
		Host.Click("Begin");
		Host.Click("Caldera");
		Assert.Contains("Wealth Distribution: 0.40\n", Play.Text("Stats"));
		Assert.Contains("Aggro: 4.50\nTerror: 0.00\nTerrain Advantage: 1.20", Play.Text("Stats"));
	}

	[Fact]
	public void SelectMakesThePlayersCountryAndStartsTheSimulation()
	{
		// Choose leaves the game one simulated month in, which is why the date already reads
		// 02/01.
		Play.Choose("Caldera");
		Assert.True(Play.Land("Caldera").isPlayerCountry);
		Assert.False(Play.Land("Dravonia").isPlayerCountry);
		Assert.False(Play.Shown("CountryInfo"));
		Assert.True(Play.Shown("BottomPanel"));
		Assert.True(Play.Shown("WarStatus"));
		Assert.StartsWith("Date: 02/01/", Play.Text("Year"));
		// The chosen country turns plain green in place of its difficulty tint.
		Assert.Equal(Color.green, ColourOf("Caldera"));
	}

	[Fact]
	public void EachMonthAdvancesTheDatePopulationsAndInfluence()
	{
		Play.Choose("Caldera");
		// 202 after the first month and 204 after the next match the 2 per round shown for Caldera
		// in the info panel.
		Assert.Equal("202", Play.Text("InfluencePoints"));
		string world = Play.Text("WorldPopulation");
		Assert.StartsWith("World Population: ", world);
		long people = Play.Land("Caldera").people;
		// Month runs frames until the date text changes, at most 1000 of them.
		Play.Month();
		Assert.StartsWith("Date: 03/01/", Play.Text("Year"));
		Assert.Equal("204", Play.Text("InfluencePoints"));
		Assert.NotEqual(people, Play.Land("Caldera").people);
		// The expected text uses N0 with the current culture, as the population label must.
		Assert.Equal("Country Population: " + Play.Land("Caldera").people.ToString("N0"), Play.Text("CountryPopulation"));
	}

	[Fact]
	public void PoliticsPanelShowsCostsAndDisablesWhatIsTooDearOrCoolingDown()
	{
		Play.Choose("Caldera");
		Host.Click("Politics menu");
		Assert.True(Play.Shown("Politics"));
		// At the starting 202 influence, Option5 cannot be afforded while Option6 at 150 can.
		Assert.Equal("Cost: 150", Play.Text("Cost6"));
		Assert.False(GameObject.Find("Option5").GetComponent<Button>().interactable);
		Assert.True(GameObject.Find("Option6").GetComponent<Button>().interactable);

		// An option in use shows an Active label in place of its cost and stays disabled while
		// active.
		Host.Click("Option0");
		Assert.StartsWith("Active: ", Play.Text("Cost0"));
		Assert.False(GameObject.Find("Option0").GetComponent<Button>().interactable);

		Country own = Play.Land("Caldera");
		// Neutrality 50 shows "Neutral" on Option6 and Option15 as active; a power of 10 shows
		// "Weak force"; once both are reset, an attack on Dravonia puts Option6 on cooldown.
		own.neutrality = 50;
		Play.Month();
		Assert.Equal("Neutral", Play.Text("Cost6"));
		Assert.StartsWith("Active: ", Play.Text("Cost15"));
		own.power = 10;
		Play.Month();
		Assert.Equal("Weak force", Play.Text("Cost6"));
		own.neutrality = 0;
		own.power = 100;
		Play.Month();
		Host.Click("Option6");
		Host.Click("Dravonia");
		Host.Click("Politics menu");
		Assert.StartsWith("Cooldown: ", Play.Text("Cost6"));
		Assert.False(GameObject.Find("Option6").GetComponent<Button>().interactable);
	}

	[Fact]
	public void PoliticsOnTheOwnCountrySpendInfluenceAndChangeIt()
	{
		CheckWars wars = Play.Choose("Caldera");
		Country own = Play.Land("Caldera");
		float power = own.power, modifier = own.politicModifier;
		Host.Click("Politics menu");
		Host.Click("Option1");
		// Option1 raises power by about 30, between 29 and 31.
		Assert.InRange(own.power - power, 29, 31);
		Assert.Contains("Caldera increased military efforts", Play.Text("ScrollerText"));
		own.aggro = 7;
		Host.Click("Option9");
		// Option9 brings aggro from 7 down to 2.
		Assert.Equal(2, own.aggro, 3);
		// With costs of 1 and 2, Option2 and Option3 fit in the 4 left after the month: 202 plus 2
		// for the month minus the 200 spent on Option1 and Option9.
		wars.politicCosts[2] = 1;
		wars.politicCosts[3] = 2;
		Play.Month();
		// With only 4 influence, Option4 is too dear.
		Assert.Equal("4", Play.Text("InfluencePoints"));
		Assert.False(GameObject.Find("Option4").GetComponent<Button>().interactable);
		float infra = own.infrastruct;
		Host.Click("Option2");
		// Option2 adds 10 to infrastructure and Option3 adds 0.01 to the politic modifier;
		// Option3's cost then grows by half, from 2 to 3.
		Assert.Equal(infra + 10, own.infrastruct, 1);
		Host.Click("Option3");
		Assert.Equal(modifier + 0.01f, own.politicModifier);
		Assert.Equal("Cost: 3", Play.Text("Cost3"));
	}

	[Fact]
	public void PoliticsAgainstACountryWaitForATargetAndHitIt()
	{
		CheckWars wars = Play.Choose("Caldera");
		// Every cost is set to 1 so influence never blocks the chain of politics below.
		for (int i = 0; i < wars.politicCosts.Length; i++)
		{
			wars.politicCosts[i] = 1;
		}
		Host.Click("Politics menu");
		Host.Click("Option5");
		// Option5 waits for a target instead of acting; clicking a country fires it and hides the
		// prompt.
		Assert.True(Play.Shown("SelectTarget"));
		long people = Play.Land("Dravonia").people;
		Host.Click("Dravonia");
		Assert.False(Play.Shown("SelectTarget"));
		// The nuclear strike takes between 1.3 and 6.5 million people from Dravonia.
		Assert.InRange(people - Play.Land("Dravonia").people, 1300000, 6500000);
		Assert.Contains("Caldera launched a Nuclear Attack on Dravonia.", Play.Text("ScrollerText"));

		// Against opens the panel, picks the option and clicks the target in one call; Option6
		// adds the player to Estmark's attackers.
		Play.Against(6, "Estmark");
		Assert.Contains(Play.Land("Caldera"), Play.Land("Estmark").attackingCountries);
		Host.Click("Politics menu");
		Host.Click("Option11");
		float aggro = Play.Land("Isarna").aggro;
		Host.Click("Isarna");
		// Option11 adds 5 to Isarna's aggro, capped at 20.
		Assert.Equal(Mathf.Min(aggro + 5, 20), Play.Land("Isarna").aggro);
		Play.Against(12, "Hestia");
		Assert.Contains("Caldera claims that Hestia is developing weapons of mass-destruction.", Play.Text("ScrollerText"));
		Host.Click("Politics menu");
		Host.Click("Option13");
		people = Play.Land("Borealis").people;
		Host.Click("Borealis");
		// Option13 shows the planet target at once and takes 1 to 15 million people; after 1.5
		// seconds the explosion replaces the target.
		Assert.True(Play.Shown("PlanetTarget"));
		Assert.InRange(people - Play.Land("Borealis").people, 1000000, 15000000);
		Host.Wait(1.5f);
		Assert.False(Play.Shown("PlanetTarget"));
		Assert.True(Play.Shown("PlanetExplosion"));

		Host.Click("Politics menu");
		Host.Click("Option7");
		// Cancelling a pending target returns clicks to normal, so clicking Aurelia opens its info
		// instead of aiming at it.
		Host.Click("Cancel target");
		Assert.False(Play.Shown("SelectTarget"));
		Host.Click("Aurelia");
		Assert.Contains("Name: Aurelia", Play.Text("Stats"));
	}

	[Fact]
	public void RelationsPanelListsEveryCountryByNameColouredAndStopsPanning()
	{
		CheckWars wars = Play.Choose("Caldera");
		// Two Diplomacy calls on Aurelia and one on Galvania give the three colours checked below:
		// green, white, and red for all the rest, Feralis under attack included.
		wars.politicCosts[5] = 1;
		Play.Against(5, "Feralis");
		wars.Diplomacy(Play.Land("Aurelia"));
		wars.Diplomacy(Play.Land("Aurelia"));
		wars.Diplomacy(Play.Land("Galvania"));
		Host.Click("Relations");
		Assert.Equal("Relations for: Caldera", Play.Text("RelationsFor"));
		Transform list = GameObject.Find("RelationsList").transform;
		// One row per country, the player's own included, in exactly this order.
		string[] names = { "Aurelia", "Borealis", "Caldera", "Dravonia", "Estmark", "Feralis", "Galvania", "Hestia", "Isarna" };
		Assert.Equal(names.Length, list.childCount);
		int row = 0;
		foreach (Transform child in list)
		{
			Text[] texts = child.GetComponentsInChildren<Text>();
			Assert.Equal(names[row++], texts[0].text);
			Color expected = texts[0].text == "Aurelia" ? Color.green : texts[0].text == "Galvania" ? Color.white : Color.red;
			Assert.Equal(expected, child.GetComponent<Image>().color);
		}

		Vector3 camera = GameObject.Find("Main Camera").transform.position;
		// While the relations window is open a drag leaves the camera in place; once it is closed,
		// the same drag moves it.
		Host.Drag(400, 300, 300, 300);
		Assert.Equal(camera, GameObject.Find("Main Camera").transform.position);
		Host.Click("Relations");
		Assert.False(Play.Shown("RelationsWindow"));
		Host.Drag(400, 300, 300, 300);
		Assert.NotEqual(camera, GameObject.Find("Main Camera").transform.position);
	}

	[Fact]
	public void MyCountryOpensThePlayersCountry()
	{
		Play.Choose("Caldera");
		Host.Click("My country");
		Assert.Contains("Name: Caldera", Play.Text("Stats"));
		Host.Click("My country");
		Assert.False(Play.Shown("CountryInfo"));
	}

	[Fact]
	public void WorldPeaceScoresLevelsUpAndGivesASkillPoint()
	{
		Play.Choose("Caldera");
		foreach (Country land in GameObject.Find("Countries").GetComponentsInChildren<Country>())
		{
			land.aggro = 0;
		}
		Play.Month();
		// With every aggro at 0 the next month brings world peace, which hides the bottom panel;
		// the results fill in during the 9 seconds waited.
		Assert.True(Play.Shown("Peace"));
		Assert.False(Play.Shown("BottomPanel"));
		Host.Wait(9);
		Assert.Equal("Difficulty: MEDIUM", Play.Text("Difficulty"));
		Assert.Equal("Survivors: 100%", Play.Text("Survivors"));
		Assert.Equal("Competitors: 8", Play.Text("Competitors"));
		// Eight competitors cost 160 XP, and the score of 840 raises the saved Level from 0 to 1,
		// shown as Level 2, with one skill point.
		Assert.Equal("XP: -160", Play.Text("CompetitorsXP"));
		Assert.Equal("840", Play.Text("Score"));
		Assert.Equal("Level: 2", Play.Text("PeaceLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("points"));
		Assert.True(Play.Shown("Restart"));
	}

	[Fact]
	public void DefeatShowsTheRankAndRestartBeginsAnotherGame()
	{
		Play.Choose("Feralis");
		Play.Land("Feralis").people = 0;
		Host.Wait(0.25f);
		// A player country with no people loses within a quarter of a second, and Rank 9 puts it
		// last of the nine countries.
		Assert.True(Play.Shown("GameOver"));
		Assert.Equal("Rank: 9", Play.Text("Rank"));
		Assert.False(Play.Shown("BottomPanel"));

		Host.Click("Restart");
		Assert.False(Play.Shown("GameOver"));
		Assert.True(Play.Shown("SelectTitle"));
		// Restart winds the date back to 01/01 and gives Feralis its 8,000,000 starting people
		// again.
		Assert.StartsWith("Date: 01/01/", Play.Text("Year"));
		Assert.Equal(8000000, Play.Land("Feralis").people);
		Host.Click("Aurelia");
		Host.Click("Select");
		Host.Wait(0.55f);
		Assert.True(Play.Land("Aurelia").isPlayerCountry);
		Assert.StartsWith("Date: 02/01/", Play.Text("Year"));
	}

	[Fact]
	public void GameSpeedSliderSetsTheMonthAndTickerSpeed()
	{
		Play.Load("WorldMap");
		Host.Slide("GameSpeed", -2);
		// -2 gives Very Fast, 0.025 seconds a month and ticker speed 12; 2 gives Very Slow, 3
		// seconds and speed 4.
		Assert.Equal("Very Fast", Play.Text("SpeedLabel"));
		Assert.Equal(0.025f, GameObject.Find("GameSpeed").GetComponent<WaitConfig>().waitTime);
		Assert.Equal(12, GameObject.Find("ScrollerText").GetComponent<ScrollText>().speed);
		Host.Slide("GameSpeed", 2);
		Assert.Equal("Very Slow", Play.Text("SpeedLabel"));
		Assert.Equal(3, GameObject.Find("GameSpeed").GetComponent<WaitConfig>().waitTime);
		Assert.Equal(4, GameObject.Find("ScrollerText").GetComponent<ScrollText>().speed);
	}

	[Fact]
	public void NewsTickerScrollsTheMessagesAndClearsAtTheEnd()
	{
		Play.Choose("Caldera");
		Host.Click("Politics menu");
		Host.Click("Option0");
		RectTransform ticker = (RectTransform)GameObject.Find("ScrollerText").transform;
		// Each message is wrapped as *** text *** with a trailing space; after 10 seconds it has
		// scrolled off, the text is cleared and the position is back at 705.
		Assert.Equal("*** Caldera pays a reward for every born child. *** ", Play.Text("ScrollerText"));
		float x = ticker.anchoredPosition.x;
		Host.Frame();
		Assert.True(ticker.anchoredPosition.x < x);
		Host.Wait(10);
		Assert.Equal("", Play.Text("ScrollerText"));
		Assert.Equal(705, ticker.anchoredPosition.x);
	}

	[Fact]
	public void CameraZoomsWithinLimitsAndPansByTouchWithinLimits()
	{
		Play.Load("WorldMap");
		Transform camera = GameObject.Find("Main Camera").transform;
		Host.Scroll(1);
		// Scrolling moves the camera along z, held between -100 and -500; from -500, ZoomIn brings
		// it 60 nearer, to -440.
		Assert.Equal(-240, camera.position.z);
		Host.Scroll(10);
		Assert.Equal(-100, camera.position.z);
		Host.Scroll(-10);
		Assert.Equal(-500, camera.position.z);
		Host.Click("Map");
		camera.GetComponent<ZoomMap>().ZoomIn();
		Assert.Equal(-440, camera.position.z);

		// At this zoom the camera moves 0.2875 units per pixel, against the drag: a drag of
		// -100,-100 gives 28.75 on each axis, and one of 800,600 gives x 28.75 - 230 = -201.25
		// while y, at 28.75 - 172.5 = -143.75, is stopped at -130.
		Host.Drag(400, 300, 300, 200);
		Assert.Equal(28.75f, camera.position.x, 3);
		Assert.Equal(28.75f, camera.position.y, 3);
		Host.Drag(0, 0, 800, 600);
		Assert.Equal(-201.25f, camera.position.x, 3);
		Assert.Equal(-130, camera.position.y);

		GameObject window = Play.Wars.relationPanel.transform.parent.gameObject;
		window.SetActive(true);
		// Pressing the relations window blocks panning until it is released, even for a drag that
		// starts elsewhere.
		Host.Press("RelationsWindow");
		Host.Drag(400, 300, 500, 300);
		Assert.Equal(-201.25f, camera.position.x, 3);
		Host.Release("RelationsWindow");
		// With isEditor set, the drag goes through the mouse input and leaves x at -250.
		Application.isEditor = true;
		Host.Drag(400, 300, 800, 300);
		Application.isEditor = false;
		Assert.Equal(-250, camera.position.x);
	}

	[Fact]
	public void PinchZoomsTheFieldOfViewWithinItsLimits()
	{
		Play.Load("WorldMap");
		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		// The field of view ends at 40 and then at 70 for these pinches; an orthographic camera
		// changes its size instead, which stops at 0.1.
		Host.Pinch(40, 80);
		Assert.Equal(40, camera.fieldOfView);
		Host.Pinch(100, 0);
		Assert.Equal(70, camera.fieldOfView);
		camera.orthographic = true;
		Host.Pinch(0, 100);
		Assert.Equal(0.1f, camera.orthographicSize);
	}

	[Fact]
	public void TheMapFitsTheWindowShape()
	{
		Play.Load("WorldMap");
		RectTransform map = (RectTransform)GameObject.Find("Map").transform;
		// At 800 by 600 the map is 418.18 high; after one frame at width 1600 it is halved to
		// 209.09 and placed at 201.55.
		Assert.Equal(418.18f, map.sizeDelta.y, 2);
		Screen.width = 1600;
		Host.Frame();
		// Width goes back to 800 right after the frame, because Play.Load does not reset Screen.
		Screen.width = 800;
		Assert.Equal(209.09f, map.sizeDelta.y, 2);
		Assert.Equal(201.55f, map.anchoredPosition.y, 2);
	}

	[Fact]
	public void EffectsAreSortedAndRemovedAfterTheirDelayAndWarsDrawLines()
	{
		CheckWars wars = Play.Choose("Caldera");
		wars.politicCosts[5] = 1;
		Play.Against(5, "Dravonia");
		Host.Frame();
		// Effects are drawn on the Nuke sorting layer, and the nuke object is gone within 3
		// seconds.
		Assert.Equal("Nuke", GameObject.Find("Nuke").GetComponent<Renderer>().sortingLayerName);
		Host.Wait(3);
		Assert.False(Play.Shown("Nuke"));

		Play.Against(6, "Estmark");
		Host.Frame();
		LineRenderer line = GameObject.Find("Line").GetComponent<LineRenderer>();
		Assert.Equal("Nuke", line.sortingLayerName);
		Assert.Equal(Color.green, line.startColor);
		Vector3 from = Play.Land("Caldera").transform.position, to = Play.Land("Estmark").transform.position;
		// The war line runs from attacker to target at z -2, green for the player's own attack.
		Assert.Equal(new Vector3(from.x, from.y, -2), line.positions[0]);
		Assert.Equal(new Vector3(to.x, to.y, -2), line.positions[1]);
		// A war length of 1 ends the war at the next month, which removes the line and empties
		// Estmark's attackers.
		line.GetComponent<AttackLine>().warLength = 1;
		Play.Month();
		Host.Frame();
		Assert.False(Play.Shown("Line"));
		Assert.Empty(Play.Land("Estmark").attackingCountries);
	}

	[Fact]
	public void PressingTheMapHoldsThePointerFlag()
	{
		Play.Load("WorldMap");
		CheckMouseDown flag = GameObject.Find("Map").GetComponent<CheckMouseDown>();
		Host.Press("Map");
		// mouseDown follows press and release on the map panel.
		Assert.True(flag.mouseDown);
		Host.Release("Map");
		Assert.False(flag.mouseDown);
	}
}
