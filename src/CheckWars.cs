/*
 * Runs a month-by-month world simulation over the Country children of worldObject, and handles the
 * player's political actions against it. Start sorts the countries by ID and sizes the distance,
 * relations, support and treaty matrices to match. CountrySelected then starts each country and
 * records playerID. After a delay, the CheckWarStatus coroutine ticks once per month: it resolves
 * war casualties and expired attack lines, rolls random civil wars, terror attacks, nukes, aid and
 * new wars, accrues political points and counts down cooldowns. The loop ends when no country has
 * high aggro or a civil war, which triggers WorldPeace scoring, or when the player is defeated.
 * ActivatePolitic spends points at once or sets targetAction, and the targeted methods charge the
 * cost index that matches their option.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class CheckWars : MonoBehaviour {

	/// <summary>
	/// Static hook fired by CountrySelected once the player confirms a country, before any country
	/// starts its simulation.
	/// </summary>
	public delegate void CountryAction();
	public static CountryAction SelectedEvent;

	public GameObject worldObject;
	public Text year, population, countPop;
	public GameObject peaceImg;
	public GameObject gameoverImg;
	public Text rank, politicsDisplay;
	public GameObject relationPanel;
	public Font panelFont;
	public GameObject infPanel, scrollTextObj, explPrefab, nukePrefab, supplyPrefab, planetPrefab, planetTarget, selectTargetTxt; 
	public GameObject introPanel, difficultyPanel, warStatus, bottomPanel, selectTitle, selectButton, cancelButton;
	public Text relationsFor;
	/// <summary>
	/// Stays -1 until StartGame runs. After that, 0 means no pending target, and 1 to 6 mark the
	/// targeted option chosen in ActivatePolitic (nuke, war, diplomacy, maneuver, blame, laser).
	/// </summary>
	public int targetAction = -1;

	/// <summary>
	/// After SortWorldByID, code indexes the matrices both by array position and by Country.ID, so
	/// IDs are expected to run 0 to n-1 with no gaps.
	/// </summary>
	public Country[] theWorld; 
	private Country peaceAC, peaceBC;
	private AttackLine toDelete;
	/// <summary>
	/// relations[i, c] is how country i regards c and is not kept symmetric everywhere. Various
	/// steps clamp it between -3 and 5, and at 3 or more no war is declared.
	/// </summary>
	private float[,] distanceMatrix, relations;
	/// <summary>
	/// supporting[i, c] means i is backing defender c and moves power to it each month. peaceTreaty
	/// is always set in both directions.
	/// </summary>
	private bool[,] peaceTreaty, supporting;
	public int currentYear;
	private int currentMonth;
	private List<AttackLine> attackLines;
	private bool riskOfWar, relShown;
	private int[] countryRank;
	private int currentRank;
	private bool gameOver;

	/// <summary>
	/// precisePolitics collects the fractional monthly gain. politics is its rounded copy, and
	/// affordability checks are made against that copy.
	/// </summary>
	private float precisePolitics;
	private int politics;
	public GameObject politicsPanel;
	public Button[] politicOptions;
	public int[] politicCosts;
	public Text[] costTexts;
	private int playerID;
	private GameObject[,] panelFields;
	private Text[,] panelTexts;
	/// <summary>
	/// Cooldowns count months, because RunCooldowns runs once per tick. Each *CDBase grows by 1.5
	/// after the player uses that action.
	/// </summary>
	private int warCooldown, warCDBase, maneuverCooldown, manCDBase, planetaryCooldown, planCDBase, diploCooldown;
	private Country lastCountry;
	/// <summary>
	/// These hold the inspector costs of options 3, 14 and 15 as first seen, so that a restart
	/// undoes the escalation ActivatePolitic applies to them.
	/// </summary>
	private int startCostPropaganda, startCostWelfare, startCostNeutrality;

	private int playerScore;

	private float influenceSkillMod;
	private float civilWarChanceSkill;
	private float reduceCooldownSkill;
	private float casualtiesSkill;
	private bool nukeRelSkill;

	/// <summary>
	/// Runs both as Unity's Start and again from RestartGame, so it resets every counter, matrix
	/// and escalated cost.
	/// </summary>
	void Start() {

		playerID = -1;
		diploCooldown = 0;
		playerScore = 0;
		warCDBase = 50;
		warCooldown = 0;
		manCDBase = 300;
		maneuverCooldown = 0;
		planCDBase = 1500;
		planetaryCooldown = 0;
		// On the very first run targetAction stays -1 so the intro state holds. On later runs it
		// goes back to 0, because StartGame has already been passed.
		if (targetAction != -1){
			targetAction = 0;
		}
		gameOver = false;
		riskOfWar = false;
		relShown = false;
		currentRank = 0;
		currentMonth = 1;
		politics = 200;
		precisePolitics = 200;

		// PlayerPrefs.GetInt returns 0 for an unset key, so missing skills give neutral modifiers.
		// For example, skill0 = 2 adds 0.2 points per month, and skill4 = 3 scales cooldowns by
		// 0.7.
		influenceSkillMod = 0.1f * PlayerPrefs.GetInt("skill0");
		civilWarChanceSkill = 1f + 0.5f * PlayerPrefs.GetInt("skill3");
		reduceCooldownSkill = 1f - 0.1f * PlayerPrefs.GetInt("skill4");
		casualtiesSkill = 1f + 0.15f * PlayerPrefs.GetInt("skill5");
		nukeRelSkill = false;
		if (PlayerPrefs.GetInt("skill6") == 1){
			nukeRelSkill = true;
		}
		PlayerPrefs.SetInt("intro", 1);

		attackLines = new List<AttackLine>();
		// The stored value is 0 only before the first capture, since int fields start at 0. If the
		// inspector cost is 40 and option 3 is bought twice (40 becomes 60, then 90), a restart
		// puts politicCosts[3] back to 40.
		if (startCostPropaganda == 0){
			startCostPropaganda = politicCosts[3];
		}
		politicCosts[3] = startCostPropaganda;
		if (startCostWelfare == 0){
			startCostWelfare = politicCosts[14];
		}
		politicCosts[14] = startCostWelfare;
		if (startCostNeutrality == 0){
			startCostNeutrality = politicCosts[15];
		}
		politicCosts[15] = startCostNeutrality;
		// Every array is sized by the child count, and each child must carry a Country component
		// for theWorld to be filled.
		theWorld = new Country[worldObject.transform.childCount];
		distanceMatrix = new float[worldObject.transform.childCount, worldObject.transform.childCount];
		relations = new float[worldObject.transform.childCount, worldObject.transform.childCount];
		supporting = new bool[worldObject.transform.childCount, worldObject.transform.childCount];
		peaceTreaty = new bool[worldObject.transform.childCount, worldObject.transform.childCount];
		countryRank = new int[worldObject.transform.childCount];
		int c = 0;
		foreach (Transform child in worldObject.transform){
			theWorld[c] = child.GetComponent<Country>();
			c++;
		}
		// Sorting must come before the distance loop so that row and column i refer to the country
		// whose ID is i.
		SortWorldByID ();
		for (int i = 0; i < worldObject.transform.childCount; i++) {
			for (int x = 0; x < worldObject.transform.childCount; x++){
				distanceMatrix[i, x] = Vector3.Distance(theWorld[i].gameObject.transform.position, 
				theWorld[x].gameObject.transform.position);
				relations[i, x] = 0;
				supporting[i, x] = false;
				peaceTreaty[i, x] = false;
			}
		}
		// The game calendar starts ten years after the machine's current year, in month 1.
		currentYear = System.DateTime.Now.Year + 10;
		year.text = "Date: " + currentMonth.ToString("D2") + "/01/" + currentYear;
		// The difficulty tint is applied 0.1 seconds later through Invoke instead of inside Start.
		Invoke("ColorDifficulty", 0.1f);
	}

	/// <summary>
	/// Maps each country's difficulty string to an Image tint. Any string not listed leaves the
	/// default white.
	/// </summary>
	void ColorDifficulty() {
		for (int i = 0; i < theWorld.Length; i++){
			Color diffCol = Color.white;
			switch (theWorld[i].difficulty){
			case "VERY EASY":
				diffCol = new Color(0, 1, 0);
				break;
			case "EASY":
				diffCol = new Color(0, 0.6f, 0);
				break;
			case "MEDIUM":
				diffCol = new Color(1, 1, 0.1f);
				break;
			case "HARD":
				diffCol = new Color(0.95f, 0.6f, 0.1f);
				break;
			case "VERY HARD":
				diffCol = new Color(0.95f, 0.1f, 0.15f);
				break;
			case "IMPOSSIBRU":
				diffCol = new Color(0.6f, 0, 0.01f);
				break;
			case "UNKNOWN":
				diffCol = Color.white;
				break;
			}
			theWorld[i].gameObject.GetComponent<Image>().color = diffCol;
		}
	}

	/// <summary>
	/// Called through Invoke by CountrySelected, half a second after selection, to begin the
	/// monthly loop.
	/// </summary>
	void DelayedStart() {
		StartCoroutine(CheckWarStatus());
	}

	/// <summary>
	/// Ranks are recorded in the order countries fall. The player's shown rank is the number of
	/// countries minus currentRank, so with 10 countries a player who falls first reads "Rank: 10".
	/// gameOver stops the monthly loop at its next end-of-tick check.
	/// </summary>
	public void CountryDefeated(Country which){
		countryRank[which.ID] = currentRank;
		if (which.isPlayerCountry){
			gameoverImg.SetActive(true);
			rank.text = "Rank: " + (theWorld.Length - currentRank);
			gameOver = true;
			ResetStuff();
		}
		currentRank++;
	}

	/// <summary>
	/// Hides the player panels and destroys every attack line. The relations and support matrices
	/// are left as they are, for Start to rebuild.
	/// </summary>
	void ResetStuff(){
		politicsPanel.SetActive(false);
		bottomPanel.SetActive(false);
		infPanel.SetActive(false);
		foreach (AttackLine line in attackLines){
			Destroy(line.gameObject);
		}
		attackLines.Clear();
	}

	public void RestartGame(){
		gameoverImg.SetActive(false);
		peaceImg.SetActive(false);
		for (int i = 0; i < theWorld.Length; i++){
			theWorld[i].RestartCountry();
		}
		warStatus.SetActive(false);
		selectTitle.SetActive(true);
		selectButton.SetActive(true);
		cancelButton.SetActive(true);
		difficultyPanel.SetActive(true);
		infPanel.SetActive(true);
		scrollTextObj.GetComponent<ScrollText>().ClearText();
		// Restart stops the last game's month loop and re-runs Start to rebuild every matrix and
		// cost.
		StopAllCoroutines();
		Start();
	}
	/// <summary>
	/// Scores a peaceful end as three parts. The difficulty bonus comes first. People kept is worth
	/// 5 points per percent, capped at 100 percent. Each other surviving country costs 20. Example:
	/// MEDIUM gives 500, keeping 80 percent adds 400, and 3 survivors remove 60, for a total of
	/// 840. The total is floored at 50.
	/// </summary>
	void WorldPeace(){
		switch (theWorld[playerID].difficulty){
		case "VERY EASY":
			playerScore += 100;
			break;
		case "EASY":
			playerScore += 200;
			break;
		case "MEDIUM":
			playerScore += 500;
			break;
		case "HARD":
			playerScore += 700;
			break;
		case "VERY HARD":
			playerScore += 1000;
			break;
		case "IMPOSSIBRU":
			playerScore += 2000;
			break;
		case "UNKNOWN":
			playerScore += 200;
			break;
		}
		int diffSc = playerScore;
		int peopleSc = Mathf.RoundToInt(100 * theWorld[playerID].people / theWorld[playerID].startPeople);
		// The cap means that growing beyond the starting population earns no more than keeping all
		// of it.
		peopleSc = Mathf.Min(peopleSc, 100);
		playerScore += 5 * peopleSc;
		int fromPeople = playerScore - diffSc;
		int competitors = 0;
		for (int i = 0; i < theWorld.Length; i++){
			if (theWorld[i].people > 0 && i != playerID){
				playerScore -= 20;
				competitors++;
			}
		}
		if (playerScore < 50){
			playerScore = 50;
		}
		// fromCompetitors is the survivor penalty together with any lift from the 50 floor, so the
		// three parts add up to playerScore.
		int fromCompetitors = playerScore - fromPeople - diffSc;
		peaceImg.SetActive(true);
		peaceImg.GetComponent<PeacePanel>().ShowResults(theWorld[playerID].difficulty, diffSc, peopleSc, fromPeople, competitors, fromCompetitors, playerScore);
		ResetStuff();
	}

	/// <summary>
	/// Each pass is one game month. The order is: advance the date, drop finished wars, apply war
	/// and civil-war effects and politics gain, run the pairwise events, check for peace, tick
	/// cooldowns, refresh buttons, then wait.
	/// </summary>
	IEnumerator CheckWarStatus() {
		do {
			currentMonth++;
			// Month 12 rolls over to month 1 of the next year.
			if (currentMonth == 13){
				currentYear++;
				currentMonth = 1;
			}
			year.text = "Date: " + currentMonth.ToString("D2") + "/01/" + currentYear;

			// Lines are gathered first and removed afterwards, because removing from attackLines
			// inside its foreach would throw.
			List<AttackLine> toDelete = new List<AttackLine>();
			foreach (AttackLine line in attackLines){
				line.warLength--;
				// A war ends when its month count reaches 0, when either side has no people left,
				// or when the attacker's power falls below 5.
				if (line.warLength == 0 || line.attacked.people == 0 || line.attacker.people == 0 || line.attacker.power < 5){
					toDelete.Add(line);
				}
			}
			foreach (AttackLine line in toDelete){
				attackLines.Remove(line);
				line.attacked.attackingCountries.Remove(line.attacker);
				line.attacker.attackedCountries.Remove(line.attacked);
				// When a line ends, the supporting flag is cleared for every supporter of the
				// attacked country, together with its supportCountries list.
				foreach (Country supp in line.attacked.supportCountries){
					supporting[supp.ID, line.attacked.ID] = false;
				}
				line.attacked.supportCountries.Clear();
				Destroy(line.gameObject);
			}
			// Check Wars
			for (int i = 0; i < theWorld.Length; i++){
				foreach (Country attacker in theWorld[i].attackingCountries){
					// Example: attacker power 50 against defender power 24 gives 50/25 = 2 and
					// 2^0.8 ≈ 1.74. With 10,000,000 people, 500 × 1.74 ≈ 870 is raised to the 1000
					// floor and then divided by terrainDef. The 100000 cap and the 1000 floor are
					// applied before the terrain division.
					float powerFactor = Mathf.Min(Mathf.Pow(attacker.power / (theWorld[i].power + 1), 0.8f), 2f);
					float casualties = Mathf.Max(Mathf.Min(theWorld[i].people * 0.00005f * powerFactor, 100000f), 1000f);
					casualties /= theWorld[i].terrainDef;
					if (attacker.isPlayerCountry){
						casualties = Mathf.RoundToInt(casualties * casualtiesSkill);
					}
					theWorld[i].people -= Mathf.RoundToInt(casualties);
					if (theWorld[i].people < 0){
						theWorld[i].people = 0;
					}
					// The attacker's own losses use exponent 1.1 and are not reduced by terrain.
					powerFactor = Mathf.Min(Mathf.Pow(theWorld[i].power / (attacker.power + 1), 1.1f), 2f);
					casualties = Mathf.Max(Mathf.Min(attacker.people * 0.00005f * powerFactor, 100000f), 1000f);
					attacker.people -= Mathf.RoundToInt(casualties);
					if (attacker.people < 0){
						attacker.people = 0;
					}
					// The transfer is not zero-sum: the attacker gains 0.03 percent of the
					// defender's wealth while the defender loses 0.1 percent, both scaled by the
					// power ratio. The defender's power loss is capped at 0.15 per month, while
					// the attacker's loss has no cap.
					attacker.wealth += (0.0003f * theWorld[i].wealth * (attacker.power / (theWorld[i].power + 1)));
					theWorld[i].wealth -= (0.001f * theWorld[i].wealth * (attacker.power / (theWorld[i].power + 1)));
					theWorld[i].infrastruct -= (0.003f * theWorld[i].infrastruct);
					theWorld[i].power -= Mathf.Min(0.05f * (attacker.power / (theWorld[i].power + 1)), 0.15f);
					attacker.power -= 0.05f * (theWorld[i].power / (attacker.power + 1));
				}

				// Check civilwars
				if (theWorld[i].people > 0 && theWorld[i].civilWar == false && 
				  theWorld[i].attackingCountries.Count == 0 && theWorld[i].attackedCountries.Count == 0 &&
				  theWorld[i].stability < 3){
					// Integer Random.Range excludes its upper bound, so matching exactly 5 is a
					// 1-in-500 monthly chance. A skill3 value raises the player's bound and so
					// lowers that chance (skill3 = 2 gives 1 in 1000).
					int upperBound = 500;
					if (i == playerID){
						upperBound = Mathf.RoundToInt(upperBound * civilWarChanceSkill);
					}
					if (UnityEngine.Random.Range(0, upperBound) == 5){
						theWorld[i].civilWar = true;
						scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[i].name + " descends into Civil War.");
					}
				}
				if (theWorld[i].isPlayerCountry == true){
					// Politics accrue here once per month for the player country, as its
					// politicModifier plus the skill bonus.
					precisePolitics += (theWorld[i].politicModifier + influenceSkillMod);
					politics = Mathf.RoundToInt(precisePolitics);
					politicsDisplay.text = politics.ToString("N0");
				}
			}
			// Reset every month. Any country with aggro above 3 or in a civil war sets it again,
			// but only inside the pair loop, so at least two countries are needed.
			riskOfWar = false;
			long worldPop = 0;
			for (int i = 0; i < theWorld.Length; i++){
				worldPop += theWorld[i].people;
				// The text is rewritten on every pass, so the last pass shows the full world sum.
				population.text = "World Population: " + worldPop.ToString("N0");
				if (theWorld[i].isPlayerCountry){
					countPop.text = "Country Population: " + theWorld[i].people.ToString("N0");
				}
				for (int c = 0; c < theWorld.Length; c++){
					if (i != c){
						if (theWorld[i].aggro > 3){
							riskOfWar = true;
						}
						if (theWorld[i].civilWar){
							riskOfWar = true;
						}
						if (relations[i, c] < 3 && theWorld[i].people > 0 && theWorld[c].people > 0 &&
						   theWorld[i].attackedCountries.Contains(theWorld[c])==false && 
						   theWorld[i].attackingCountries.Contains(theWorld[c])==false){
							// A 1-in-100 monthly drift between -0.01 and 0.015, biased upward. It
							// applies only to pairs below 3 that are not at war in either
							// direction.
							int roll = UnityEngine.Random.Range(0, 100);
							if (roll == 5){
								relations[i, c] += UnityEngine.Random.Range(-0.01f, 0.015f);
							}
						}
						// Each month a supporter hands 0.05 percent of its power to the defender.
						// Its regard for the defender rises by 0.005, and the defender's regard is
						// set 0.005 above that. Both values are capped at 5.
						if (supporting[i,c]){
							theWorld[c].power += theWorld[i].power * 0.0005f;
							theWorld[i].power -= theWorld[i].power * 0.0005f;
							relations[i, c] += 0.005f;
							relations[c, i] = relations[i, c] + 0.005f;
							if (relations[i, c] > 5){
								relations[i, c] = 5;
							}
							if (relations[c, i] > 5){
								relations[c, i] = 5;
							}
						}
						if (relations[i, c] < -1.5f && theWorld[i].people > 0 && 
						    theWorld[i].power < 5 && theWorld[i].aggro > 5 && theWorld[c].wealth > 50){
							// terrorism
							int roll = UnityEngine.Random.Range(0, 5050);
							// A 1-in-5050 monthly chance. The victim loses 50,000 people and gains
							// 5 terror, capped at 100, and 10 aggro, capped at 20, if people
							// remain. Every country's terror then rises, and all of the attacker's
							// relations fall.
							if (roll == 5){
								theWorld[c].terror += 5;
								if (theWorld[c].terror > 100){
									theWorld[c].terror = 100;
								}
								theWorld[c].people -= 50000;
								if (theWorld[c].people > 0){
									theWorld[c].aggro += 10;
									if (theWorld[c].aggro > 20){
										theWorld[c].aggro = 20;
									}
								}
								relations[i, c] -= 0.1f;
								if (relations[i, c] < -3){
									relations[i, c] = -3;
								}
								scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[i].name + " launched a Terrorist Attack on " + theWorld[c].name + ".");
								GameObject expl = Instantiate(explPrefab);
								expl.transform.position = new Vector3(theWorld[c].transform.position.x, theWorld[c].transform.position.y, -8);
								theWorld[c].noTerrorInCountry = 0;
								for (int x = 0; x < theWorld.Length; x++){
									theWorld[x].terror += UnityEngine.Random.Range(0.5f, 1.5f);
									theWorld[x].noTerrorInCountry = 0;
									relations[i, x] -= 0.2f;
									relations[x, i] = relations[i, x] - 0.2f;
								}
							}
						}
						// A 1-in-30000 monthly roll, open only to countries with at least 100
						// power and 10 aggro toward a living country they regard below -1.
						if (theWorld[i].power >= 100 && theWorld[i].aggro >= 10 && relations[i, c] < -1 && theWorld[c].people > 0){
							int roll = UnityEngine.Random.Range(0, 30000);
							if (roll == 5){
								NukeCountry(theWorld[c], theWorld[i]);
							}
						}
						// A 1-in-18000 roll for a rich donor (wealth above 150) and a poor,
						// low-infrastructure target that it does not strongly dislike. Relations
						// are raised by 2 with a cap of 3, which is exactly the peace-treaty
						// threshold checked below.
						if (theWorld[i].wealth > 150 && theWorld[c].people > 0 && theWorld[c].wealth < 5 && theWorld[c].infrastruct < 8 && relations[i, c] > -1.5f){
							int roll = UnityEngine.Random.Range(0, 18000);
							if (roll == 5){
								scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[i].name + " send humanitary support to " + theWorld[c].name + ".");
								GameObject supplyAni = Instantiate(supplyPrefab);
								supplyAni.transform.position = new Vector3(theWorld[c].transform.position.x, theWorld[c].transform.position.y, -1);
								theWorld[c].infrastruct += 5;
								theWorld[c].targetInfr += 5;
								theWorld[i].wealth -= 50;
								theWorld[c].wealth += 15;
								relations[i, c] = Mathf.Min(relations[i, c] + 2, 3);
								relations[c, i] = Mathf.Min(relations[c, i] + 2, 3);
							}
						}
						// war
						if (theWorld[i].aggro >= 3){
							if (theWorld[c].attackedCountries.Contains(theWorld[i])==false && theWorld[i].attackedCountries.Contains(theWorld[c])==false){
								// Example: power 40 against 19 gives 0.04. Target wealth 160 gives
								// 0.15. Target stability 99 gives 0. Aggro 8 gives 0.3, capped to
								// 0.1. The sum is 0.29. Relations of -1 then add 0.25, for 0.54,
								// and after the /200 below that is about a 0.27 percent monthly
								// chance.
								float chanceWar = 0;
								chanceWar += Mathf.Min(0.02f * theWorld[i].power / (theWorld[c].power + 1), 0.1f);
								chanceWar += Mathf.Max(Mathf.Min(0.003f * (theWorld[c].wealth-110), 0.15f), -0.5f);
								chanceWar += Mathf.Max(Mathf.Min(100.0f / (theWorld[c].stability+1) - 1, 0.1f), -0.25f);
								chanceWar += Mathf.Max(Mathf.Min(theWorld[i].aggro / 10.0f - 0.5f, 0.1f), -0.3f);
								if (relations[i, c] < 0){
									chanceWar -= (relations[i, c] / 4f);
								} else {
									chanceWar -= (relations[i, c] / 30f);
								}
								if (chanceWar < 0){
									chanceWar = 0;
								}
								// Relations of 3 or more block war, and the first time a pair
								// reaches them a treaty is recorded once for both directions.
								if (relations[i, c] >= 3){
									chanceWar = -1;
									if (peaceTreaty[i, c] == false){
										scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[i].name + " and " + theWorld[c].name + " sign a preace treaty.");
										peaceTreaty[i, c] = true;
										peaceTreaty[c, i] = true;
									}
								}
								// Reach check: a country with 30 power at distance 150 has a ratio
								// of 0.2 and cannot attack. The tiny addition keeps the division
								// finite when two countries share a position.
								if (theWorld[i].power / (distanceMatrix[i, c]+0.000001f) < 0.3){
									chanceWar = -1;
								}
								// A target more than twice as strong as the aggressor is never
								// attacked.
								if (theWorld[c].power > theWorld[i].power * 2){
									chanceWar = -1;
								}
								if (theWorld[c].people == 0){
									chanceWar = -1;
								}
								if (theWorld[c].civilWar || theWorld[i].civilWar){
									chanceWar = -1;
								}
								if (theWorld[i].neutrality > 0){
									chanceWar = -1;
								}
								if (theWorld[c].neutrality > 0){
									chanceWar = -1;
								}
								// A blocked value of -1 becomes -0.005, which the 0-to-1 roll can
								// never reach. A clamped 0 passes only on a roll of exactly 0.
								chanceWar /= 200f;
								if (UnityEngine.Random.Range(0F, 1f) <= chanceWar){
									StartWar(theWorld[i],theWorld[c]);
								}

							}
						}
						// kill relations for destroyed countries
						if (theWorld[i].people == 0 || theWorld[c].people == 0){
							relations[i, c] = 0;
							relations[c, i] = 0;
							supporting[i, c] = false;
							supporting[c, i] = false;
						}
					}
				}
			}
			// WorldPeace runs when nothing set riskOfWar this month, and the while condition then
			// ends the loop.
			if (!riskOfWar){
				WorldPeace();
			}
			float waitTime = 0;
			// The seconds per month come from a GameSpeed object when one exists, and default to
			// 0.5 otherwise.
			if (GameObject.Find("GameSpeed")!=null){
				waitTime = GameObject.Find("GameSpeed").GetComponent<WaitConfig>().waitTime;
			} else {
				waitTime = 0.5f;
			}
			RunCooldowns();
			UpdatePoliticOptions();
			yield return new WaitForSeconds(waitTime);
		} while (riskOfWar && gameOver == false);
	}

	/// <summary>
	/// Whenever a neighbouring pair is out of order it is swapped and i is set to -1, so the scan
	/// restarts from index 0. The loop ends only after a full pass finds every ID in ascending
	/// order.
	/// </summary>
	void SortWorldByID(){
		for (int i = 0; i < theWorld.Length - 1; i++){
			if (theWorld[i].ID > theWorld[i+1].ID){
				Country temp = theWorld[i+1];
				theWorld[i+1] = theWorld[i];
				theWorld[i] = temp;
				i = -1;
			}
		}
	}

	/// <summary>
	/// Builds an (n+1)-by-(n+1) text grid with cells 50 wide and 21 tall. Row 0 and column 0 hold
	/// bold country names cut to 5 characters, and the panel's parent is placed at x = -2000.
	/// </summary>
	void CreateRelationPanel(){
		panelFields = new GameObject[theWorld.Length + 1, theWorld.Length + 1];
		panelTexts = new Text[theWorld.Length + 1, theWorld.Length + 1];
		relationPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(theWorld.Length * 50 + 50, theWorld.Length * 21 + 50);
		for (int x = 0; x < theWorld.Length + 1; x++) {
			for (int y = 0; y < theWorld.Length + 1; y++) {
				panelFields[x, y] = new GameObject("Panel");
				panelFields[x, y].transform.parent = relationPanel.transform;
				panelTexts[x, y] = panelFields[x, y].AddComponent<Text>();
				panelTexts[x, y].font = panelFont;
				panelTexts[x, y].GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
				panelTexts[x, y].GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
				panelTexts[x, y].GetComponent<RectTransform>().anchoredPosition = new Vector2(x * 50 + 50, -1 * y * 21 - 50);
			}
		}
		for (int x = 1; x <= theWorld.Length; x++) {
			panelTexts[x, 0].fontStyle = FontStyle.Bold;
			panelTexts[0 ,x].fontStyle = FontStyle.Bold;
			if (theWorld[x - 1].name.Length > 5) {
				panelTexts[x,0].text = theWorld[x - 1].name.Substring(0, 5);
				panelTexts[0,x].text = theWorld[x - 1].name.Substring(0, 5);
			}
			else {
				panelTexts[x,0].text = theWorld[x - 1].name;
				panelTexts[0,x].text = theWorld[x - 1].name;
			}
		}
		relationPanel.transform.parent.gameObject.SetActive(true);
		relationPanel.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-2000, 289);
	}

	/// <summary>
	/// Remembers the last country whose info was shown, which is what the relation panel displays.
	/// The select title is hidden only while no player country is set.
	/// </summary>
	public void LastCountryShown(Country which){
		lastCountry = which;
		if (playerID == -1){
			selectTitle.SetActive(false);
		}
	}

	/// <summary>
	/// Reads column which.ID, that is, how every country regards the given country.
	/// </summary>
	void UpdateRelationPanel(Country which){
		float[] rels = new float[theWorld.Length];
		for (int i = 0; i < theWorld.Length; i++) {
			rels[i] = relations[i, which.ID];
		}
		relationPanel.GetComponent<AddCountryRelations>().SetRelations(theWorld, rels);
	}

	/// <summary>
	/// Toggles the relation panel for lastCountry, and passes false to the camera's
	/// ZoomMap.changeActive while the panel is open and true when it closes.
	/// </summary>
	public void ShowRelationPanel(){
		if (relShown == false){
			relationPanel.transform.parent.gameObject.SetActive(true);
			relationsFor.text = "Relations for: " + lastCountry.name;
			UpdateRelationPanel(lastCountry);
			relShown = true;
			GameObject.Find("Main Camera").GetComponent<ZoomMap>().changeActive(false);
		} else {
			relationPanel.transform.parent.gameObject.SetActive(false);
			relShown = false;
			GameObject.Find("Main Camera").GetComponent<ZoomMap>().changeActive(true);
		}
	}

	void GameOver(){

	}

	/// <summary>
	/// playerID becomes the index of the last country flagged isPlayerCountry, and stays -1 if none
	/// is flagged. The monthly loop starts 0.5 seconds later through DelayedStart.
	/// </summary>
	public void CountrySelected(){
		difficultyPanel.SetActive(false);
		warStatus.SetActive(true);
		bottomPanel.SetActive(true);
		selectTitle.SetActive(false);
		selectButton.SetActive(false);
		cancelButton.SetActive(false);
		SelectedEvent();

		for (int i = 0; i < theWorld.Length; i++){
			theWorld[i].StartSimulation();
			if (theWorld[i].isPlayerCountry){
				playerID = i;
			}
		}
		Invoke("DelayedStart", 0.5f);
	}

	public void ShowPolitics(){
		politicsPanel.SetActive(!politicsPanel.activeSelf);
		UpdatePoliticOptions();
	}

	/// <summary>
	/// politicCosts, costTexts and politicOptions are used in parallel, so the last two must be at
	/// least as long as politicCosts. For option 6 the later checks win: a cooldown overrides "Weak
	/// force", which overrides "Neutral".
	/// </summary>
	void UpdatePoliticOptions(){
		politics = Mathf.RoundToInt(precisePolitics);
		if (politicsPanel.activeSelf){
			for (int i = 0; i < politicCosts.Length; i++){
				costTexts[i].text = "Cost: " + politicCosts[i];
				if (politicCosts[i] > politics){
					politicOptions[i].interactable = false;
				} else {
					politicOptions[i].interactable = true;
				}
			}
			if(theWorld[playerID].birthBonus > 0){
				politicOptions[0].interactable = false;
				costTexts[0].text = "Active: " + theWorld[playerID].birthBonus;
			}
			if (theWorld[playerID].happinessBonus > 0){
				politicOptions[10].interactable = false;
				costTexts[10].text = "Active: " + theWorld[playerID].happinessBonus;
			}
			if (theWorld[playerID].neutrality > 0){
				politicOptions[15].interactable = false;
				politicOptions[6].interactable = false;
				costTexts[15].text = "Active: " + theWorld[playerID].neutrality;
				costTexts[6].text = "Neutral";
			}
			if(theWorld[playerID].power < 20){
				costTexts[6].text = "Weak force";
				politicOptions[6].interactable = false;
			}
			if(warCooldown > 0){
				costTexts[6].text = "Cooldown: " + warCooldown;
				politicOptions[6].interactable = false;
			}
			if(maneuverCooldown > 0){
				costTexts[11].text = "Cooldown: " + maneuverCooldown;
				politicOptions[11].interactable = false;
			}
			if (planetaryCooldown > 0){
				costTexts[13].text = "Cooldown: " + planetaryCooldown;
				politicOptions[13].interactable = false;
			}
			if (diploCooldown > 0){
				costTexts[7].text = "Cooldown: " + diploCooldown;
				politicOptions[7].interactable = false;
			}
		}
	}

	/// <summary>
	/// Each active cooldown drops by one month per tick and stops at 0.
	/// </summary>
	void RunCooldowns(){
		if (diploCooldown > 0){
			diploCooldown--;
		}
		if (maneuverCooldown > 0){
			maneuverCooldown--;
		}
		if (planetaryCooldown > 0){
			planetaryCooldown--;
		}
		if (warCooldown > 0){
			warCooldown--;
		}
	}

	/// <summary>
	/// Affordability is tested against the rounded politics value. Immediate options deduct their
	/// cost here. Options 5, 6, 7, 11, 12 and 13 only set targetAction, and the targeted method
	/// charges the cost later. Options 3 and 14 then cost 1.5 times more, and option 15 twice as
	/// much.
	/// </summary>
	public void ActivatePolitic(int which){
		if (politics >= politicCosts[which]){
			switch (which){
			case 0:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].birthBonus = 1000;
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " pays a reward for every born child.");
				break;
			case 1:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].power += 30;
				theWorld[playerID].powerPolitics += 300;
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " increased military efforts to support armed forces.");
				break;
			case 2:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].infrastruct += 10;
				theWorld[playerID].targetInfr += 10;
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " invested heavily in infrastructure.");
				break;
			case 3:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].politicModifier += 0.01f;
				politicCosts[which] = Mathf.RoundToInt(politicCosts[which] * 1.5f);
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + "'s president broadens his influence to make it easier to pass laws.");
				break;
			case 4:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].stability += 30;
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " reinforces their police to provide stability.");
				break;
			case 5:
				targetAction = 1;
				politicsPanel.SetActive(false);
				selectTargetTxt.SetActive(true);
				break;
			case 6:
				targetAction = 2;
				selectTargetTxt.SetActive(true);
				politicsPanel.SetActive(false);
				break;
			case 7:
				targetAction = 3;
				selectTargetTxt.SetActive(true);
				politicsPanel.SetActive(false);
				break;
			case 8:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].terror = Mathf.Max(theWorld[playerID].terror - 5, 0);
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " upgraded their surveillance systems to fight terrorism.");
				break;
			case 9:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].aggro = Mathf.Max(theWorld[playerID].aggro - 5, 0);
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " hosts a huge national peace festival to reduce increased aggro-levels.");
				// The peace festival ends only the wars the player started. Wars other countries
				// wage on the player keep going.
				AttackLine[] toDelete = new AttackLine[attackLines.Count];
				int del = 0;
				if (theWorld[playerID].attackedCountries.Count > 0){
					foreach (AttackLine attack in attackLines){
						if (attack.attacker == theWorld[playerID]){
							toDelete[del] = attack;
							del++;
						}
					}
					for (int i = 0; i < del; i++){
						attackLines.Remove(toDelete[i]);
						Destroy(toDelete[i].gameObject);
					}
					foreach (Country attackedCountry in theWorld[playerID].attackedCountries){
						attackedCountry.attackingCountries.Remove(theWorld[playerID]);
					}
					theWorld[playerID].attackedCountries.Clear();
				}
				break;
			case 10:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].happinessBonus += 1000;
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " makes its people happy by hosting the Earth Soccer Cup " + currentYear + ".");
				break;
			case 11:
				targetAction = 4;
				selectTargetTxt.SetActive(true);
				politicsPanel.SetActive(false);
				break;
			case 12:
				targetAction = 5;
				selectTargetTxt.SetActive(true);
				politicsPanel.SetActive(false);
				break;
			case 13:
				targetAction = 6;
				selectTargetTxt.SetActive(true);
				politicsPanel.SetActive(false);
				break;
			case 14:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].wealthdist += 0.5f;
				politicCosts[which] = Mathf.RoundToInt(politicCosts[which] * 1.5f);
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " starts a welfare program to fight wealth inequality.");
				break;
			case 15:
				precisePolitics -= politicCosts[which];
				theWorld[playerID].neutrality = 1000;
				politicCosts[which] = Mathf.RoundToInt(politicCosts[which] * 2.0f);
				scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " declares itself neutral in any conflict and demands instant cease-fire.");
				// Neutrality ends wars in both directions and drops every supporter the player
				// had. The array is reused from case 9 and sized to the current line count.
				toDelete = new AttackLine[attackLines.Count];
				del = 0;
				if (theWorld[playerID].attackedCountries.Count > 0 || theWorld[playerID].attackingCountries.Count > 0){
					foreach (AttackLine attack in attackLines){
						if (attack.attacker == theWorld[playerID] || attack.attacked == theWorld[playerID]){
							toDelete[del] = attack;
							del++;
						}
					}
					for (int i = 0; i < del; i++){
						attackLines.Remove(toDelete[i]);
						Destroy(toDelete[i].gameObject);
					}
					foreach (Country attackedCountry in theWorld[playerID].attackedCountries){
						attackedCountry.attackingCountries.Remove(theWorld[playerID]);
					}
					foreach (Country attackingCountry in theWorld[playerID].attackingCountries){
						attackingCountry.attackedCountries.Remove(theWorld[playerID]);
					}
					theWorld[playerID].attackedCountries.Clear();
					theWorld[playerID].attackingCountries.Clear();
					foreach (Country supportedCountry in theWorld[playerID].supportCountries){
						supporting[supportedCountry.ID, playerID] = false;
					}
					theWorld[playerID].supportCountries.Clear();
				}
				break;
			}
		}
		UpdatePoliticOptions();
	}

	/// <summary>
	/// A null attacker marks a player order. In that case it charges cost index 5 and clears the
	/// target prompt, and the target loses an extra 1 to 5 million people before the shared 0.3 to
	/// 1.5 million. Unless the player holds skill6, the attacker's relations with everyone fall by
	/// 1, floored at -3, and every living country gains 1 aggro.
	/// </summary>
	public void NukeCountry(Country who, Country attacker){
		if (attacker == null){
			attacker = theWorld[playerID];
			targetAction = 0;
			precisePolitics -= politicCosts[5];
			selectTargetTxt.SetActive(false);
			who.people -= UnityEngine.Random.Range(1000000, 5000000);
			if (who.people < 0){
				who.people = 0;
			}
		}
		scrollTextObj.GetComponent<ScrollText>().AttachText(attacker.name + " launched a Nuclear Attack on " + who.name + ".");
		GameObject nuke = Instantiate(nukePrefab);
		nuke.transform.position = new Vector3(who.transform.position.x, who.transform.position.y, -1);
		who.people -= UnityEngine.Random.Range(300000, 1500000);
		if (who.people < 0){
			who.people = 0;
		}
		if (!attacker.isPlayerCountry || !nukeRelSkill){
			for (int i = 0; i < theWorld.Length; i++){
				relations[attacker.ID, i] = Mathf.Max(relations[attacker.ID, i] - 1, -3);
				relations[i, attacker.ID] = Mathf.Max(relations[i, attacker.ID] - 1, -3);
				if (theWorld[i].people > 0){
					theWorld[i].aggro += 1;
				}
			}
		}
	}

	/// <summary>
	/// A null attacker marks a player declaration. It uses warCooldown = warCDBase × the skill
	/// factor and then grows the base, so the war cooldowns run 50, then 75, then 112, because
	/// RoundToInt rounds 112.5 to the even integer.
	/// </summary>
	public void StartWar(Country attacker, Country defender){
		bool playerWar = false;
		if (attacker == null){
			selectTargetTxt.SetActive(false);
			attacker = theWorld[playerID];
			targetAction = 0;
			playerWar = true;
			scrollTextObj.GetComponent<ScrollText>().AttachText(attacker.name + " declares war on " + defender.name + ".");
			precisePolitics -= politicCosts[6];
			warCooldown = Mathf.RoundToInt(warCDBase * reduceCooldownSkill);
			warCDBase = Mathf.RoundToInt(1.5f * warCDBase);
		}
		attacker.attackedCountries.Add(defender);
		defender.attackingCountries.Add(attacker);
		// Relations fall by 0.2 to 0.7. Any result below -1 snaps to -3, and the defender's view
		// is then copied so both directions are equal.
		relations[attacker.ID, defender.ID] -= UnityEngine.Random.Range(0.2f, 0.7f);
		if (relations[attacker.ID, defender.ID] < -1){
			relations[attacker.ID, defender.ID] = -3;
		}
		relations[defender.ID, attacker.ID] = relations[attacker.ID, defender.ID];
		for (int i = 0; i < theWorld.Length; i++){
			if (i != defender.ID && relations[defender.ID, i] > -0.25f && distanceMatrix[defender.ID, i] < 180 && theWorld[i].power > 20 
				&& theWorld[i].attackedCountries.Contains(defender)==false){
				// The chance of support grows with relations. For example, relations 0 give about
				// 1.7%, and relations 3 give about 21.7%. Only other nearby countries with more than
				// 20 power that are not attacking the defender are eligible.
				float supportChance = (relations[defender.ID, i] / 15f) + 0.017f;
				if (UnityEngine.Random.Range(0f, 1f) < supportChance){
					defender.supportCountries.Add(theWorld[i]);
					supporting[i, defender.ID] = true;
				}
			}
		}
		GameObject lineObject = new GameObject("Line");
		AttackLine theLine = lineObject.AddComponent<AttackLine>();
		if (playerWar == false){
			// A war's length in months is 50 to 699 when AI countries start it, and 200 to 699
			// when the player starts it, since the integer upper bound is excluded.
			theLine.DrawLine(attacker, defender, UnityEngine.Random.Range(50, 700));
		} else {
			theLine.DrawLine(attacker, defender, UnityEngine.Random.Range(200, 700));
		}
		
		attackLines.Add(theLine);
	}

	/// <summary>
	/// Raises the target's regard for the player by 2, capped at 5, and mirrors it. The 500-month
	/// base cooldown does not escalate.
	/// </summary>
	public void Diplomacy(Country target){
		selectTargetTxt.SetActive(false);
		scrollTextObj.GetComponent<ScrollText>().AttachText("The president of " + theWorld[playerID].name + " visits " + target.name + " to improve relations.");
		relations[target.ID, theWorld[playerID].ID] = Mathf.Min(relations[target.ID, theWorld[playerID].ID]+2, 5);
		relations[theWorld[playerID].ID, target.ID] = relations[target.ID, theWorld[playerID].ID];
		targetAction = 0;
		precisePolitics -= politicCosts[7];
		diploCooldown = Mathf.RoundToInt(500 * reduceCooldownSkill);
	}

	/// <summary>
	/// Adds 5 aggro to the target, capped at 20, which can push it past the aggro thresholds for
	/// war. The base cooldown grows from 300 to 450 after each use.
	/// </summary>
	public void StartManeuver(Country target){
		selectTargetTxt.SetActive(false);
		scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " started a military maneuver near " + target.name + " provoking aggro.");
		targetAction = 0;
		target.aggro = Mathf.Min(target.aggro + 5, 20);
		precisePolitics -= politicCosts[11];
		maneuverCooldown = Mathf.RoundToInt(manCDBase * reduceCooldownSkill);
		manCDBase = Mathf.RoundToInt(1.5f * manCDBase);
	}

	/// <summary>
	/// Every country other than the player and the target lowers its regard for the target by 1,
	/// floored at -3, and the target's view is mirrored. The player's own relation with the target
	/// is unchanged.
	/// </summary>
	public void BlameCountry(Country target){
		selectTargetTxt.SetActive(false);
		scrollTextObj.GetComponent<ScrollText>().AttachText(theWorld[playerID].name + " claims that " + target.name + " is developing weapons of mass-destruction.");
		targetAction = 0;
		precisePolitics -= politicCosts[12];
		for (int i = 0; i < theWorld.Length; i++){
			if (i != playerID && i != target.ID){
				relations[i, target.ID] = Mathf.Max(relations[i, target.ID] - 1, -3);
				relations[target.ID, i] = relations[i, target.ID];
			}
		}
	}

	/// <summary>
	/// Deaths are a random 1 to 15 million, limited to the target's population so the reported
	/// count matches the real loss. The marker stays at the target until PlanetExplosion, 1.5
	/// seconds later, spawns the blast there and hides it.
	/// </summary>
	public void PlanetaryLaser(Country target){
		planetTarget.SetActive(true);
		planetTarget.transform.position = target.gameObject.transform.position;
		selectTargetTxt.SetActive(false);
		targetAction = 0;
		precisePolitics -= politicCosts[13];
		int killPeople = UnityEngine.Random.Range(1000000, 15000000);
		killPeople = Mathf.RoundToInt(Mathf.Min(killPeople, target.people));
		target.people = Mathf.RoundToInt(Mathf.Max(target.people - killPeople, 0));
		scrollTextObj.GetComponent<ScrollText>().AttachText("A devastating beam of light hits " + target.name + " killing " + killPeople.ToString("N0") + " people.");
		planetaryCooldown = Mathf.RoundToInt(planCDBase * reduceCooldownSkill);
		planCDBase = Mathf.RoundToInt(1.5f * planCDBase);
		Invoke("PlanetExplosion", 1.5f);
	}

	void PlanetExplosion(){
		GameObject planetExplosion = Instantiate(planetPrefab);
		planetExplosion.transform.position = planetTarget.transform.position;
		planetTarget.SetActive(false);
	}

	public void OpenPlayerCountry(){
		theWorld[playerID].ShowInfo();
	}

	public void CancelTarget(){
		targetAction = 0;
		selectTargetTxt.SetActive(false);
	}
	/// <summary>
	/// Setting targetAction to 0 here is what makes later Start calls reset it instead of keeping
	/// -1.
	/// </summary>
	public void StartGame(){
		targetAction = 0;
		selectTitle.SetActive(true);
		introPanel.SetActive(false);
	}

	void Update(){

	}
}
