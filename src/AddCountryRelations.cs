/*
 * Builds a scrollable list with one row per child Country of worldObj, then shows and colours each
 * country's relation value. Rows are created lazily on the first SetRelations call. They are
 * sorted by name, but their text and background are stored in arrays indexed by Country.ID. Later
 * calls only update these cached rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddCountryRelations : MonoBehaviour {
	public GameObject countryPrefab, worldObj;
	Text[] relTexts;
	Image[] relBGs;
	bool inited = false;
	List<Country> cList;

	void Start() {

	}

	/// <summary>
	/// Runs once. Resizing and creating rows here assumes the set of countries under worldObj does
	/// not change afterwards.
	/// </summary>
	void Init() {
		cList = new List<Country>();
		foreach (Transform child in worldObj.transform) {
			cList.Add(child.GetComponent<Country>());
		}

		relTexts = new Text[cList.Count];
		relBGs = new Image[cList.Count];
		// The height is 50 per row plus 50 extra, so 4 countries give a height of 250.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, 50 * cList.Count + 50);

		cList.Sort(CompareCountries);
		foreach (Country c in cList) {
			var row = GameObject.Instantiate(countryPrefab);
			row.transform.SetParent(gameObject.transform, false);

			row.GetComponentsInChildren<Text>()[0].text = c.name;
			// The slot is chosen by ID, not by sorted position, so every ID must be unique and lie
			// between 0 and the child count minus 1.
			relTexts[c.ID] = row.GetComponentsInChildren<Text>()[1];
			relBGs[c.ID] = row.GetComponent<Image>();
		}
		inited = true;
	}

	static int CompareCountries(Country a, Country b) {
		return string.Compare(a.name, b.name);
	}

	public void SetRelations(Country[] countries, float[] relations) {
		// Initialize upon first call
		if (!inited) {
			Init();
		}

		// Move position to appropriately enclose
		gameObject.GetComponent<RectTransform>().anchoredPosition =
			new Vector2(0, -(gameObject.GetComponent<RectTransform>().sizeDelta.y) / 2f);

		// Countries are matched by name. A name with no matching row is skipped, and relations
		// must be at least as long as countries.
		for (int i = 0; i < countries.Length; i++) {
			foreach (Country c in cList) {
				if (c.name == countries[i].name) {
					relTexts[c.ID].text = relations[i].ToString("F2");

					// For example, 2.5 shows as "2.50" on white. Exactly -1 turns red and exactly
					// 3 turns green.
					if (relations[i] <= -1) {
						relBGs[c.ID].color = Color.red;
					}
					else if (relations[i] >= 3) {
						relBGs[c.ID].color = Color.green;
					}
					else {
						relBGs[c.ID].color = Color.white;
					}
				}
			}
		}
	}

	void Update() {

	}
}
