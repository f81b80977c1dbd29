/*
 * Loads one row of a balancing CSV into a country's starting stats, then, once StartSimulation
 * runs, a coroutine steps those stats in a loop, waiting between passes for a time read from a
 * "GameSpeed" object's WaitConfig, or 0.1 s without one. The attackingCountries, attackedCountries
 * and supportCountries lists drive wealth drain, aggro, power loss and the map color on each pass.
 * When people reach zero the country zeroes its stats, reports to CheckWars on the "Countries"
 * object and the loop ends. ShowInfo either toggles the shared info panel or forwards a CheckWars
 * action chosen by targetAction. RestartCountry stops the loop and reruns Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class Country : MonoBehaviour {

    // set with ID number to identify the country
    public int ID;

    // the health of the country, mostly through troops, concerns influece
    public float power;
    float startPower;
    /// <summary>
    /// Added to power once per loop pass.
    /// </summary>
    float powerTrend;
    /// <summary>
    /// Power moves 0.2% of its gap to this value per pass, upward only while wealth is above 15.
    /// </summary>
    public float powerTarget;
    /// <summary>
    /// Rises 0.01 per pass while attacked, falls 0.005 per pass once monthSinceWar passes 2, held
    /// within 0 to 10, and feeds powerTarget.
    /// </summary>
    public float defenseBudget;

    public float stability;
    float startStability;
    float stabilityTrend;

    public float wealth;
    float startWealth;
    float wealthTrend;
    /// <summary>
    /// Capped at 20, unlike most stats, which are capped at 500.
    /// </summary>
    public float aggro;
    float startAggro;
    float aggroTrend;
    /// <summary>
    /// Recomputed from scratch at the top of each pass, so happinessTrend and happinessBonus only
    /// affect the rest of that pass.
    /// </summary>
    public float happiness;
    float startHappiness;
    float happinessTrend;

    // how imbalanced wealth distrubution is
    // mainly used for killing happiness over time
    public float wealthdist;
    /// <summary>
    /// wealthdist takes a random step of up to ±0.001 each pass.
    /// </summary>
    float startDist;
    float wealthdistTrend;

    public long people;
    public long startPeople;
    /// <summary>
    /// Change in people per pass, clamped to ±0.001% of the current population before birthBonus is
    /// added.
    /// </summary>
    int birthRate;

    public float infrastruct;
    float startInfr;
    float infraTrend;

    /// <summary>
    /// Infrastructure grows toward this value in peacetime and war lowers it.
    /// </summary>
    public float targetInfr;

    // mostly for statistic purposes
    public float terrainDef;
    /// <summary>
    /// Decays 0.0003 per pass, plus 0.003 once noTerrorInCountry exceeds 500.
    /// </summary>
    public float terror;
    /// <summary>
    /// Counts passes and is reset to 0 on any pass that ends with terror at 0.
    /// </summary>
    public float noTerrorInCountry;
    public bool isPlayerCountry;

    // boost from influence or more powerful difficulty
    public float politicModifier;
    public string difficulty;
    /// <summary>
    /// The three bonus counters each add their effect and drop by one per pass until they reach 0.
    /// </summary>
    public int birthBonus;
    public int happinessBonus;
    public int powerPolitics;

    // keep track of nations for combat purposes and drawing lines on the map
    public List<Country> attackingCountries;
    public List<Country> attackedCountries;
    public List<Country> supportCountries;
    string[,] csvGrid;

    /// <summary>
    /// True while the shared info panel is showing this country.
    /// </summary>
    bool isShown;

    /// <summary>
    /// Counts passes without war; reset to 0 on any pass where this country is attacked or attacks.
    /// </summary>
    int monthSinceWar;
    bool died;

    float income;
    float upkeep;

    /// <summary>
    /// 0 means still alive; the info panel shows a year of downfall only when this is nonzero.
    /// </summary>
    int yearOfDeath;
    public bool civilWar;

    /// <summary>
    /// Counts down one per pass; while above 0 the player's country is drawn yellow instead of
    /// green.
    /// </summary>
    public int neutrality;

    int skillPop;
    float skillHappy;
    bool simRunning;

    public GameObject infoDisplay;
    public TextAsset balancing;

	// Use this for initialization
	void Start () {
        // Every runtime field is reset here because RestartCountry reruns Start to begin a new
        // round.
        powerPolitics = 0;
        birthBonus = 0;
        happinessBonus = 0;
        neutrality = 0;
        politicModifier = 1;
        defenseBudget = 0.0f;
        isPlayerCountry = false;
        isShown = false;
        monthSinceWar = 0;
        died = false;
        income = 0;
        upkeep = 0;
        yearOfDeath = 0;
        civilWar = false;
        simRunning = false;

        // Skill levels are stored in PlayerPrefs: skill1 at 2 adds 6,000,000 people, skill2 at 2
        // adds 10 happiness on each pass.
        skillPop = 3000000 * PlayerPrefs.GetInt("skill1");
        skillHappy = 5 * PlayerPrefs.GetInt("skill2");
        GetComponent<Image>().color = Color.white;
        
        // New lists drop any war links left from a previous round.
        attackingCountries = new List<Country>();
        attackedCountries = new List<Country>();
        supportCountries = new List<Country>();

        // Balancing table is indexed [column, ID+1]; row 0 holds headers, so ID 0 reads row 1. Its
        // decimals use a point whatever the system's culture.
        csvGrid = new CSVReader().SplitCsvGrid(balancing.text);

        // Sets the GameObject's name, which the ticker text and the other countries' panel lists
        // print.
        name = csvGrid[0, ID+1];
        startPower = float.Parse(csvGrid[1, ID+1], CultureInfo.InvariantCulture);
        power = startPower;
        powerTrend = float.Parse(csvGrid[2, ID+1], CultureInfo.InvariantCulture);
        powerTarget = startPower;
        startStability = float.Parse(csvGrid[3, ID+1], CultureInfo.InvariantCulture);
        stability = startStability;
        stabilityTrend = float.Parse(csvGrid[4, ID+1], CultureInfo.InvariantCulture);
        startWealth = float.Parse(csvGrid[5, ID + 1], CultureInfo.InvariantCulture);
        wealth = startWealth;
        wealthTrend = float.Parse(csvGrid[6, ID + 1], CultureInfo.InvariantCulture);
        startAggro = float.Parse(csvGrid[7, ID + 1], CultureInfo.InvariantCulture);
        aggro = startAggro;
        aggroTrend = float.Parse(csvGrid[8, ID + 1], CultureInfo.InvariantCulture);
        startHappiness = float.Parse(csvGrid[9, ID + 1], CultureInfo.InvariantCulture);
        happinessTrend = float.Parse(csvGrid[10, ID + 1], CultureInfo.InvariantCulture);
        startDist = float.Parse(csvGrid[11, ID + 1], CultureInfo.InvariantCulture);
        wealthdist = startDist;
        // Population is parsed as an integer and raised by the skill bonus before startPeople
        // records it.
        people = int.Parse(csvGrid[13, ID + 1]) + skillPop;
        startPeople = people;
        // Initial drift of up to ±0.001% of people, e.g. 50,000,000 people gives a value within
        // ±500.
        birthRate = Mathf.RoundToInt(people * Random.Range(-0.00001f, 0.00001f));
        startInfr = float.Parse(csvGrid[15, ID + 1], CultureInfo.InvariantCulture);
        infraTrend = float.Parse(csvGrid[16, ID + 1], CultureInfo.InvariantCulture);
        terrainDef = float.Parse(csvGrid[17, ID + 1], CultureInfo.InvariantCulture);
        difficulty = csvGrid[18, ID + 1];
        // Replaces the 1 set above with the table's value, which the panel shows as influence per
        // round.
        politicModifier = float.Parse(csvGrid[19, ID + 1], CultureInfo.InvariantCulture);
        infrastruct = startInfr;
        targetInfr = startInfr;
        terror = 0;

        // Start also runs through RestartCountry, so the handler is removed before it is added again
        // and OnDestroy's removal leaves none behind.
        CheckWars.SelectedEvent -= this.PlayerCountry;
        CheckWars.SelectedEvent += this.PlayerCountry;
    }

    /// <summary>
    /// simRunning is set before the coroutine starts because the loop condition tests it.
    /// </summary>
    public void StartSimulation()
    {
        simRunning = true;
        StartCoroutine(CalculateTrendValues());
    }

    public void RestartCountry()
    {
        // Stops the running simulation coroutine and closes the info panel it may be showing, then
        // rereads the whole balancing row and resets runtime state.
        StopAllCoroutines();
        infoDisplay.SetActive(false);
        Start();
    }

    /// <summary>
    /// Every country receives SelectedEvent; only the one whose panel is shown becomes the player's
    /// country, and its panel closes.
    /// </summary>
    void PlayerCountry()
    {
        if (isShown)
        {
            isPlayerCountry = true;
            infoDisplay.SetActive(false);
        }
    }

	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // Screen.height scales the 115/600 threshold, so on a 1200-pixel screen clicks above y
            // = 230 close the panel; clicks below leave it open.
            if (Input.mousePosition.y > 115 * Screen.height / 600 && isShown)
            {
                infoDisplay.SetActive(false);
                isShown = false;
            }
        }

        if (GameObject.Find("Politics") != null)
        {
            if (GameObject.Find("Politics").activeSelf && isShown)
            {
                infoDisplay.SetActive(false);
                isShown = false;
            }
        }
	}

    /// <summary>
    /// Pass order matters: happiness feeds stability and aggro, aggro, defenseBudget, terror and
    /// infrastruct feed powerTarget, power then moves toward it, and the death check runs last so
    /// the panel shows the zeroed stats.
    /// </summary>
    IEnumerator CalculateTrendValues()
    {
        // basic state of the country, updated every 10th of second
        while (!died && simRunning)
        {
            // formula for determining happiness
            happiness = Mathf.Pow(wealth * (2 * (wealthdist + 1)) - 15, 0.65f) + startHappiness - 2.5f * terror;
            happiness += skillHappy;
            happiness = capVal(happiness);

            if (happinessBonus > 0)
            {
                // Integer arithmetic: a bonus counter of 500 adds 15000/1000 = 15, and the
                // addition shrinks as the counter falls.
                happiness += 30 * happinessBonus / 1000;
                happinessBonus--;
            }
            happiness = capVal(happiness);

            // degrade stability if happiness is low
            // improve if much higher
            if (happiness - 10 > stability)
            {
                stability += 0.01f * (Mathf.Max(happiness - 10, 0) - stability);
            }
            else
            {
                stability -= 0.001f * (stability - Mathf.Max(happiness - 10, 0));
            }
            stability = capVal(stability);

            if (neutrality > 0)
            {
                neutrality--;
            }

            // Military power props up stability slightly, e.g. power 200 adds 0.01 per pass.
            stability += 0.00005f * power;
            stability = capVal(stability);

            // carry out trend each month
            power += powerTrend;
            power = capVal(power);

            wealth += wealthTrend;
            wealth = capVal(wealth);

            // cant get high wealth without pop/infra
            if (people < 10000000)
            {
                // infraTrend stays 0 after this until Start rereads it, even if population grows
                // back.
                infraTrend = 0;
            }

            happiness += happinessTrend;
            happiness = capVal(happiness);

            wealthdistTrend = Random.Range(-0.001f, 0.001f);

            wealthdist += wealthdistTrend;
            wealthdist = capVal(wealthdist);

            // affect birthrate by small random value
            birthRate += Mathf.RoundToInt(people * Random.Range(-0.00001f, 0.000011f));
            if (birthRate > people * 0.00001f)
            {
                birthRate = Mathf.RoundToInt(people * 0.00001f);
            }
            if (birthRate < people * -0.00001f)
            {
                birthRate = Mathf.RoundToInt(people * -0.00001f);
            }
            if (birthBonus > 0)
            {
                birthRate += 1000;
                birthBonus--;
            }

            // implement birthrate
            people += birthRate;

            // form as determined above by happiness
            if (happiness > 50)
            {
                aggro -= 0.00002f * (happiness - 100f);
            }
            else
            {
                aggro -= 0.000002f * (happiness - 100f);
            }
            if (happiness > 300 && monthSinceWar > 24)
            {
                aggro -= 0.02f;
            }

            aggro = capVal(aggro, 20);

            // Poverty costs 0.03% of people plus 500 to 4999 per pass, and startHappiness loses 5
            // permanently, lowering every later happiness.
            if (wealth < 5)
            {
                people -= Mathf.CeilToInt(0.0003f * people + Random.Range(500, 5000));
                startHappiness -= 5;
                startHappiness = capVal(startHappiness);
            }

            if (terror > 0)
            {
                terror -= 0.0003f;
            }

            noTerrorInCountry += 1;
            if (noTerrorInCountry > 500 && terror > 0)
            {
                terror -= 0.003f;
            }

            terror = capVal(terror);

            if (terror == 0)
            {
                noTerrorInCountry = 0;
            }

            // ***MOST IMPORTANT FORMULA!!!***
            powerTarget = Mathf.Pow((aggro + defenseBudget) * 19f, 0.9f) + terror;
            powerTarget = capVal(powerTarget);

            powerTarget += 0.95f * (infrastruct - 70);
            powerTarget = capVal(powerTarget);

            if (powerPolitics > 0)
            {
                // Integer arithmetic: a counter of 300 adds 30, and counters below 10 add 0.
                powerTarget += 30 * powerPolitics / 300;
                powerPolitics--;
            }
            powerTarget = capVal(powerTarget);

            if (powerTarget < 5)
            {
                // The integer overload returns 1 to 4.
                powerTarget = Random.Range(1, 5);
            }

            // Red for being attacked; the civil war color set later in the same pass takes
            // precedence.
            if (attackingCountries.Count > 0)
            {
                GetComponent<Image>().color = Color.red;

                wealth -= power / 2000f;
                wealth = capVal(wealth);

                aggro += 0.01f;
                aggro = capVal(aggro, 20);

                monthSinceWar = 0;

                defenseBudget += 0.01f;
                defenseBudget = capVal(defenseBudget, 10);

                // towns are destroyed during war
                targetInfr -= 0.02f;
                targetInfr = capVal(targetInfr);
            }
            else
            {
                // stats for how long a country was at war after round
                if (isPlayerCountry)
                {
                    // Peacetime colors: the player's country is green, or yellow while neutrality
                    // counts down; all others are white.
                    if (neutrality == 0)
                    {
                        GetComponent<Image>().color = Color.green;
                    }
                    if (neutrality > 0)
                    {
                        GetComponent<Image>().color = Color.yellow;
                    }
                    
                }
                else
                {
                    GetComponent<Image>().color = Color.white;
                }
                monthSinceWar += 1;
            }

            if (civilWar)
            {
                GetComponent<Image>().color = new Color(0.9f, 0, 1);
                // Civil war ends once stability exceeds 5, but that pass still applies the 0.06%
                // plus 500 to 4999 population loss.
                if (stability > 5)
                {
                    civilWar = false;
                }
                people -= Mathf.CeilToInt(0.0006f * people + Random.Range(500, 5000));
            }

            // Each attacked country costs power/200 + 1 wealth and 0.03 power, e.g. power 100 with
            // two targets costs 3 wealth.
            foreach (var attacked in attackedCountries)
            {
                wealth -= power / 200;
                wealth -= 1;
                wealth = capVal(wealth);

                power -= 0.03f;
                power = capVal(power);
                monthSinceWar = 0;
            }

            // After 120 peaceful passes infrastructure closes 0.2% of its gap. The cost is taken
            // from the gap that remains after the move.
            if (monthSinceWar > 120 && infrastruct < targetInfr && wealth > 7 && people > 10000000)
            {
                infrastruct += (targetInfr - infrastruct) * 0.002f;
                infrastruct = capVal(infrastruct);
                wealth -= (targetInfr - infrastruct) * 0.0008f;
                wealth = capVal(wealth);
            }

            // After 350 peaceful passes aggro of 3 or more decays; with happiness under 5 it is
            // held at about 3.01 to 3.06.
            if (monthSinceWar > 350 && aggro >= 3f)
            {
                if (aggro > 7)
                {
                    aggro -= 0.03f;
                }
                else
                {
                    aggro -= 0.01f;
                }
                if (happiness < 5 && aggro < 3.10f)
                {
                    aggro = Random.Range(3.01f, 3.06f);
                }
            }
            aggro = capVal(aggro, 20);

            if (infrastruct < 5)
            {
                infrastruct += 0.003f;
                infrastruct = capVal(infrastruct);
            }

            if (wealth > 20 && infrastruct < 25)
            {
                infrastruct += 0.00002f * wealth;
                infrastruct = capVal(infrastruct);
            }

            // Upkeep is about 1.02 at power 0 and about 1.155 at the power cap of 500.
            upkeep = Mathf.Pow(0.0001f * power + 1, 2.6f) + 0.02f;
            wealth -= upkeep;
            wealth = capVal(wealth);

            // Example: 100,000,000 people gives 23.5^0.45 ≈ 4.14, and infrastruct 100 yields ≈
            // 2.18 income, about 1.16 net of upkeep at power 0.
            income = Mathf.Pow(2.25E-07f * people + 1, 0.45f) * infrastruct / 190;
            wealth += income;
            wealth = capVal(wealth);

            if (monthSinceWar > 2)
            {
                defenseBudget -= 0.005f;
                defenseBudget = capVal(defenseBudget, 10);
            }

            if (powerTarget > power && wealth > 15)
            {
                power += (powerTarget - power) * 0.002f;
                power = capVal(power);
                wealth -= (powerTarget - power) * 0.005f;
                wealth = capVal(wealth);
            }

            // Above its target, power decays 0.2% of the gap per pass whatever the wealth.
            if (powerTarget <= power)
            {
                power -= (power - powerTarget) * 0.002f;
                power = capVal(power);
            }
            // Emergency rebuild: while both infrastructure values are under 5, each pass spends
            // 2.5 wealth for +0.1 to each.
            if (targetInfr < 5 && infrastruct < 5 && wealth >= 10)
            {
                wealth -= 2.5f;
                wealth = capVal(wealth);
                if (wealth <= 0)
                {
                    wealth = 0;
                }
                targetInfr += 0.1f;
                targetInfr = capVal(targetInfr);
                infrastruct += 0.1f;
                infrastruct = capVal(infrastruct);
            }



            // zero people = country is dead, all stats = 0
            if (people <= 0)
            {
                people = 0;
                wealth = 0;
                stability = 0;
                wealthdist = 0;
                happiness = 0;
                power = 0;
                aggro = 0;
                civilWar = false;
                GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
                // died ends the while loop after this pass.
                died = true;
                yearOfDeath = GameObject.Find("Countries").GetComponent<CheckWars>().currentYear;
                GameObject.Find("Countries").GetComponent<CheckWars>().CountryDefeated(this);
                if (!isPlayerCountry)
                {
                    GameObject.Find("ScrollerText").GetComponent<ScrollText>().AttachText(name + " was defeated.");
                }
            }

            // The panel is refreshed only while it is open on this country; once it is closed,
            // isShown is cleared.
            if (infoDisplay.activeSelf)
            {
                if (isShown)
                {
                    SetInfoTexts();
                }
            }
            else
            {
                isShown = false;
            }

            float waitTime = 0.0f;
            if (GameObject.Find("GameSpeed") != null)
            {
                waitTime = GameObject.Find("GameSpeed").GetComponent<WaitConfig>().waitTime;
            }
            else
            {
                waitTime = 0.1f;
            }

            // the times which the trends are incremented, increase for large refreshes in high speeds
            yield return new WaitForSeconds(waitTime);
        }

    }

    /// <summary>
    /// Clamps to 0 to 500, e.g. −3 gives 0 and 612 gives 500.
    /// </summary>
    float capVal(float input)
    {
        return Mathf.Min(500, Mathf.Max(input, 0));
    }

    /// <summary>
    /// Used with a lower cap, e.g. 20 for aggro and 10 for defenseBudget.
    /// </summary>
    float capVal(float input, float max)
    {
        return Mathf.Min(max, Mathf.Max(input, 0));
    }

    /// <summary>
    /// Text children are read by index in GetComponentsInChildren order: 0 gets the stats, 2 the
    /// countries this one attacks, 4 its attackers and 6 its supporters. During a civil war each
    /// list shows "Civil War!". Before the simulation starts, difficulty and influence go to named
    /// texts instead.
    /// </summary>
    void SetInfoTexts()
    {
        string colOne = string.Empty;
        string colTwo = string.Empty;

        colOne += "Name: " + name + "\n";
        if (yearOfDeath != 0)
        {
            colOne += "Year of Downfall: " + yearOfDeath + "\n";
        }
        colOne += "Population: " + people.ToString("N0") + "\n";
        colOne += "Happiness: " + happiness.ToString("F2") + "\n";
        colOne += "Stability: " + stability.ToString("F2") + "\n";
        colOne += "Wealth: " + wealth.ToString("F2") + "\n";
        colOne += "Infrastructure: " + infrastruct.ToString("F2") + "\n";
        colOne += "Wealth Distribution: " + wealthdist.ToString("F2") + "\n";
        colOne += "---Military---\n";
        colOne += "Force: " + power.ToString("F2") + "\n";
        colOne += "Aggro: " + aggro.ToString("F2") + "\n";
        colOne += "Terror: " + terror.ToString("F2") + "\n";
        colOne += "Terrain Advantage: " + terrainDef.ToString("F2") + "\n";

        if (simRunning)
        {
            if (attackedCountries.Count > 0)
            {
                foreach (var country in attackedCountries)
                {
                    colTwo += country.name + "\n";
                }
            }
            if (civilWar)
            {
                colTwo = "Civil War!";
            }
            infoDisplay.GetComponentsInChildren<Text>()[2].text = colTwo;
            colTwo = string.Empty;
            if (attackingCountries.Count > 0)
            {
                foreach (var country in attackingCountries)
                {
                    colTwo += country.name + "\n";
                }
            }
            if (civilWar)
            {
                colTwo = "Civil War!";
            }
            infoDisplay.GetComponentsInChildren<Text>()[4].text = colTwo;
            colTwo = string.Empty;
            if (supportCountries.Count > 0)
            {
                foreach (var country in supportCountries)
                {
                    colTwo += country.name + "\n";
                }
            }
            if (civilWar)
            {
                colTwo = "Civil War!";
            }
            infoDisplay.GetComponentsInChildren<Text>()[6].text = colTwo;
        }
        else
        {
            GameObject.Find("DifficultyText").GetComponent<Text>().text = difficulty;
            GameObject.Find("InfluenceText").GetComponent<Text>().text = politicModifier + " / round";
        }
        
        infoDisplay.GetComponentsInChildren<Text>()[0].text = colOne;
    }

    // Show info about country, or start interactions with player country
    public void ShowInfo()
    {
        // Action 0 toggles the panel for any country; the other actions only reach CheckWars for
        // living countries that aren't the player's.
        int action = GameObject.Find("Countries").GetComponent<CheckWars>().targetAction;
        if (action == 0)
        {
            if (!infoDisplay.activeSelf)
            {
                infoDisplay.SetActive(true);
                isShown = true;
                SetInfoTexts();
                GameObject.Find("Countries").GetComponent<CheckWars>().LastCountryShown(this);
            }
            else
            {
                infoDisplay.SetActive(false);
                isShown = false;
            }
        }

        if (!isPlayerCountry && people > 0)
        {
            if (action == 1)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().NukeCountry(this, null);
            }
            if (action == 2)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().StartWar(null, this);
            }
            if (action == 3)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().Diplomacy(this);
            }
            if (action == 4)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().StartManeuver(this);
            }
            if (action == 5)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().BlameCountry(this);
            }
            if (action == 6)
            {
                GameObject.Find("Countries").GetComponent<CheckWars>().PlanetaryLaser(this);
            }
        }
    }

    void OnDestroy()
    {
        // The event is static, so without this removal it would keep calling into a destroyed
        // country.
        CheckWars.SelectedEvent -= this.PlayerCountry;
    }
}
