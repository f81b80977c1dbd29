/*
 * Builds the menu and world-map scenes on demand. Register hands Engine a builder for each scene
 * name, and Engine.LoadScene runs that builder after removing the previous scene's root objects.
 * Each builder creates objects through small helpers, stores them in the public fields of the
 * game's scripts and wires button and slider listeners to those scripts' methods, so the object
 * names given here are the ones that Host commands and GameObject.Find use. The world map reads
 * its country count from Balancing.csv, and prefab templates stay out of the scene until they are
 * copied in.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the two scenes the scripts load by name, with only the objects that
/// the scripts look up or hold, their fields filled and their buttons wired.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must run before any scene is loaded by name; Host.Begin calls it first.
	/// </summary>
	public static void Register()
	{
		Engine.AddScene("MainMenu", BuildMainMenu);
		Engine.AddScene("WorldMap", BuildWorldMap);
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject made = new GameObject(name);
		if (parent != null)
		{
			made.transform.SetParent(parent.transform, false);
		}
		return made;
	}

	static GameObject Hidden(string name, GameObject parent)
	{
		GameObject made = Make(name, parent);
		// An inactive object is skipped by GameObject.Find and by Show, and its behaviours are
		// neither started nor updated until a script activates it.
		made.SetActive(false);
		return made;
	}

	static Text MakeText(string name, GameObject parent, string text)
	{
		Text made = Make(name, parent).AddComponent<Text>();
		made.text = text;
		return made;
	}

	static Button MakeButton(string name, GameObject parent, Action onClick)
	{
		Button made = Make(name, parent).AddComponent<Button>();
		// A null action leaves the button unwired, so the caller can add a listener for a
		// component it creates afterwards on the button.
		if (onClick != null)
		{
			made.onClick.AddListener(onClick);
		}
		return made;
	}

	static void BuildMainMenu()
	{
		MainMenu menu = Make("MainMenu", null).AddComponent<MainMenu>();
		menu.mainMenu = Make("Menu", null);
		MakeButton("Play", menu.mainMenu, menu.StartGame);
		MakeButton("Exit", menu.mainMenu, menu.ExitGame);
		MakeButton("Lodge", menu.mainMenu, menu.OpenLodge);
		Button full = MakeButton("Fullscreen", menu.mainMenu, null);
		// The FullScreen component lives on the button itself.
		full.onClick.AddListener(full.gameObject.AddComponent<FullScreen>().ToggleFullscreen);

		menu.secQuestion = Hidden("SecQuestion", null);
		MakeButton("Yes", menu.secQuestion, menu.ReallyExit);
		MakeButton("No", menu.secQuestion, menu.DontExit);

		menu.world = Make("World", null);
		// Registers the world_zoom state so scripts that index the Animation by this name find it;
		// its length is 2.
		menu.world.AddComponent<Animation>().states["world_zoom"] = new AnimationState { length = 2 };

		GameObject lodge = Hidden("Lodge", null);
		lodge.AddComponent<Image>();
		menu.lodge = Make("LodgeImg", lodge);
		menu.lodge.AddComponent<Image>();
		SkillTree tree = menu.lodge.AddComponent<SkillTree>();
		menu.levelTxt = MakeText("LevelText", lodge, "");
		tree.positionsTxt = MakeText("Positions", lodge, "");
		// The seven skill buttons share their index with both arrays and with their SendID, so
		// clicking Skill3 sends id 3 and its texts sit at index 3.
		tree.nameDisplay = new Text[7];
		tree.talentPoints = new Text[7];
		for (int i = 0; i < 7; i++)
		{
			Button skill = MakeButton("Skill" + i, lodge, null);
			SendID send = skill.gameObject.AddComponent<SendID>();
			send.myId = i;
			skill.onClick.AddListener(send.SendMyID);
			tree.nameDisplay[i] = MakeText("SkillName" + i, skill.gameObject, "");
			tree.talentPoints[i] = MakeText("SkillPoints" + i, skill.gameObject, "");
		}
		// The rank panel starts hidden inside Lodge.
		tree.infoPanel = Hidden("RankInfo", lodge);
		tree.infoTitle = MakeText("RankTitle", tree.infoPanel, "");
		tree.skillDesc = MakeText("RankDescription", tree.infoPanel, "");
		tree.introduceBtn = MakeButton("Introduce", tree.infoPanel, tree.AddSkill);
		MakeButton("Cancel", tree.infoPanel, tree.CancelSkill);
		MakeButton("Back", lodge, menu.CloseLodge);
	}

	/// <summary>
	/// Builds a template with a Renderer, a SortParticles layer and a KillMe delay, then MakePrefab
	/// keeps it out of the scene. Instantiate copies component fields, so each copy keeps its layer
	/// and delay.
	/// </summary>
	static GameObject Prefab(string name, string layer, float delay)
	{
		GameObject prefab = Make(name, null);
		prefab.AddComponent<Renderer>();
		prefab.AddComponent<SortParticles>().layer = layer;
		prefab.AddComponent<KillMe>().delay = delay;
		Engine.MakePrefab(prefab);
		return prefab;
	}

	/// <summary>
	/// Sixteen costs; this length sets how many politics options and cost texts the world map gets.
	/// </summary>
	static readonly int[] politicCosts = { 50, 80, 100, 100, 60, 300, 150, 80, 60, 120, 100, 100, 120, 500, 100, 200 };

	static void BuildWorldMap()
	{
		GameObject cam = Make("Main Camera", null);
		cam.transform.position = new Vector3(0, 0, -300);
		ZoomMap zoom = cam.AddComponent<ZoomMap>();
		zoom.mainCam = cam;
		// PinchToZoom drives the Camera component on the same object as ZoomMap.
		cam.AddComponent<PinchToZoom>().camera = cam.AddComponent<Camera>();

		GameObject map = Make("Map", null);
		map.AddComponent<FixWindow>();
		// Host.Press treats anything under Map as a press on the map.
		map.AddComponent<CheckMouseDown>();
		((RectTransform)map.transform).sizeDelta = new Vector2(1000, 460);

		GameObject countries = Make("Countries", map);
		CheckWars wars = countries.AddComponent<CheckWars>();
		wars.worldObject = countries;

		// One info panel is shared by ZoomMap and every Country.
		GameObject info = Hidden("CountryInfo", null);
		zoom.infoDisplay = info;
		MakeText("Stats", info, "");
		MakeText("AttacksLabel", info, "At war with:");
		MakeText("Attacks", info, "");
		MakeText("AttackersLabel", info, "Attacked by:");
		MakeText("Attackers", info, "");
		MakeText("SupportersLabel", info, "Supported by:");
		MakeText("Supporters", info, "");
		Button close = MakeButton("Close", info, null);
		CloseSelf closeSelf = close.gameObject.AddComponent<CloseSelf>();
		closeSelf.whatToClose = info;
		// Close and Cancel each close the info panel through their own CloseSelf.
		close.onClick.AddListener(closeSelf.CloseMe);
		wars.selectButton = MakeButton("Select", info, wars.CountrySelected).gameObject;
		Button cancel = MakeButton("Cancel", info, null);
		CloseSelf cancelSelf = cancel.gameObject.AddComponent<CloseSelf>();
		cancelSelf.whatToClose = info;
		cancel.onClick.AddListener(cancelSelf.CloseMe);
		wars.cancelButton = cancel.gameObject;
		wars.difficultyPanel = Make("Difficulty", info);
		MakeText("DifficultyText", wars.difficultyPanel, "");
		MakeText("InfluenceText", wars.difficultyPanel, "");

		// Read from the application directory; File.ReadAllText throws if the file is missing. The
		// grid is indexed by column and then row, so GetLength(1) counts rows, and the header row
		// is left out: a header plus 12 data rows gives countries 0 to 11.
		TextAsset balancing = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Balancing.csv")));
		int count = new CSVReader().SplitCsvGrid(balancing.text).GetLength(1) - 1;
		for (int id = 0; id < count; id++)
		{
			GameObject land = Make("Country" + id, countries);
			// Rows of five, 100 apart, with rows 120 apart going down and every second row shifted
			// 50 to the right. Country 7 sits at (50, 0, 0).
			land.transform.position = new Vector3(-200 + (id % 5) * 100 + (id / 5 % 2) * 50, 120 - (id / 5) * 120, 0);
			land.AddComponent<Image>();
			Country country = land.AddComponent<Country>();
			country.ID = id;
			country.infoDisplay = info;
			country.balancing = balancing;
			land.AddComponent<Button>().onClick.AddListener(country.ShowInfo);
		}

		wars.introPanel = Make("Intro", null);
		MakeButton("Begin", wars.introPanel, wars.StartGame);
		wars.selectTitle = MakeText("SelectTitle", null, "Select your country").gameObject;
		wars.selectTitle.SetActive(false);
		wars.year = MakeText("Year", null, "");
		wars.population = MakeText("WorldPopulation", null, "");
		wars.countPop = MakeText("CountryPopulation", null, "");
		wars.warStatus = Hidden("WarStatus", null);

		wars.bottomPanel = Hidden("BottomPanel", null);
		MakeButton("Politics menu", wars.bottomPanel, wars.ShowPolitics);
		MakeButton("Relations", wars.bottomPanel, wars.ShowRelationPanel);
		MakeButton("My country", wars.bottomPanel, wars.OpenPlayerCountry);
		MakeButton("Zoom in", wars.bottomPanel, zoom.ZoomIn);
		MakeButton("Zoom out", wars.bottomPanel, zoom.ZoomOut);

		wars.infPanel = Make("Influence", null);
		// Influence starts at 200.
		wars.politicsDisplay = MakeText("InfluencePoints", wars.infPanel, "200");

		wars.politicsPanel = Hidden("Politics", null);
		wars.politicOptions = new Button[politicCosts.Length];
		wars.costTexts = new Text[politicCosts.Length];
		// Cloned so that scripts changing the costs leave this table as it was for the next load
		// of the scene.
		wars.politicCosts = (int[])politicCosts.Clone();
		for (int i = 0; i < politicCosts.Length; i++)
		{
			wars.politicOptions[i] = MakeButton("Option" + i, wars.politicsPanel, null);
			PoliticParameters option = wars.politicOptions[i].gameObject.AddComponent<PoliticParameters>();
			option.id = i;
			wars.politicOptions[i].onClick.AddListener(option.SendInfo);
			wars.costTexts[i] = MakeText("Cost" + i, wars.politicOptions[i].gameObject, "Cost: " + politicCosts[i]);
		}

		wars.selectTargetTxt = MakeText("SelectTarget", null, "Select a target").gameObject;
		wars.selectTargetTxt.SetActive(false);
		// The cancel button sits under the target prompt, so it is hidden and shown with it.
		MakeButton("Cancel target", wars.selectTargetTxt, wars.CancelTarget);

		GameObject relations = Hidden("RelationsWindow", null);
		DontPan dontPan = relations.AddComponent<DontPan>();
		EventTrigger trigger = relations.AddComponent<EventTrigger>();
		// While the pointer is down on the relations window, panning is stopped; Host's Press and
		// Release fire these triggers.
		trigger.pointerDown.AddListener(dontPan.StopPanning);
		trigger.pointerUp.AddListener(dontPan.StartPanning);
		wars.relationsFor = MakeText("RelationsFor", relations, "");
		wars.relationPanel = Make("RelationsList", relations);
		AddCountryRelations rows = wars.relationPanel.AddComponent<AddCountryRelations>();
		rows.worldObj = countries;
		// The row template holds a name text and a value text and is kept out of the scene by
		// MakePrefab.
		rows.countryPrefab = Make("RelationRow", null);
		rows.countryPrefab.AddComponent<Image>();
		MakeText("RowName", rows.countryPrefab, "");
		MakeText("RowValue", rows.countryPrefab, "");
		Engine.MakePrefab(rows.countryPrefab);
		wars.panelFont = new Font();

		Text ticker = MakeText("ScrollerText", null, "");
		ScrollText scroll = ticker.gameObject.AddComponent<ScrollText>();
		scroll.scrollText = ticker;
		scroll.speed = 4;
		wars.scrollTextObj = ticker.gameObject;
		Slider speed = Make("GameSpeed", null).AddComponent<Slider>();
		// The slider runs from -2 to 2, and both WaitConfig and ScrollText react to its changes.
		speed.minValue = -2;
		speed.maxValue = 2;
		WaitConfig wait = speed.gameObject.AddComponent<WaitConfig>();
		wait.speedTxt = MakeText("SpeedLabel", speed.gameObject, "Normal");
		wait.waitTime = 0.2f;
		speed.onValueChanged.AddListener(wait.ChangeSpeed);
		speed.onValueChanged.AddListener(scroll.ChangeSpeed);
		scroll.speedSlide = speed;

		wars.peaceImg = Hidden("Peace", null);
		PeacePanel peace = wars.peaceImg.AddComponent<PeacePanel>();
		// Six panels take the seven displays in pairs by i/2, so panels 0 to 2 hold a value and
		// its XP, Score goes to panel 3, and Restart sits on panel 5.
		peace.panels = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			peace.panels[i] = Hidden("Peace" + i, wars.peaceImg);
		}
		string[] displays = { "Difficulty", "DifficultyXP", "Survivors", "SurvivorsXP", "Competitors", "CompetitorsXP", "Score" };
		peace.displays = new Text[displays.Length];
		for (int i = 0; i < displays.Length; i++)
		{
			peace.displays[i] = MakeText(displays[i], peace.panels[i / 2], "");
		}
		peace.Level = MakeText("PeaceLevel", wars.peaceImg, "");
		peace.XPStatus = Make("XPBar", wars.peaceImg).AddComponent<Image>();
		((RectTransform)peace.XPStatus.transform).anchoredPosition = new Vector2(-396, 0);
		MakeButton("Restart", peace.panels[5], wars.RestartGame);

		wars.gameoverImg = Hidden("GameOver", null);
		wars.rank = MakeText("Rank", wars.gameoverImg, "");
		MakeButton("Restart", wars.gameoverImg, wars.RestartGame);

		wars.planetTarget = Hidden("PlanetTarget", null);
		wars.planetTarget.AddComponent<Image>();
		// Each template has its own sorting layer and lifetime; PlanetExplosion shares the Nuke
		// layer.
		wars.explPrefab = Prefab("Explosion", "Explosion", 2);
		wars.nukePrefab = Prefab("Nuke", "Nuke", 3);
		wars.supplyPrefab = Prefab("Supply", "Supply", 2);
		wars.planetPrefab = Prefab("PlanetExplosion", "Nuke", 3);
	}
}
