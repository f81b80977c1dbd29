/*
 * Drives the main menu: StartGame and ReallyExit load scenes by name, ExitGame and DontExit show
 * and hide a confirmation. OpenLodge plays "world_zoom" forward and fades the lodge panel in;
 * CloseLodge plays it backward, fades out and restores the menu after one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

    public GameObject secQuestion;

    public GameObject lodge;
    public GameObject mainMenu;
    public GameObject world;
    public Text levelTxt;

	// Use this for initialization
	void Start () {
        // GetInt returns 0 for a missing key, so with no "intro" value stored the menu goes
        // straight to WorldMap.
        if (PlayerPrefs.GetInt("intro") == 0)
        {
            Application.LoadLevel("WorldMap");
        }
	}

	
	// Update is called once per frame
	void Update () {

	}

    public void StartGame()
    {
        Application.LoadLevel("WorldMap");
    }

    public void ExitGame()
    {
        secQuestion.SetActive(true);
    }

    public void ReallyExit()
    {
        secQuestion.SetActive(false);
        Application.LoadLevel("MainMenu");
    }

    public void DontExit()
    {
        secQuestion.SetActive(false);
    }

    public void OpenLodge()
    {
        mainMenu.SetActive(false);
        world.GetComponent<Animation>()["world_zoom"].speed = 1;
        // Speed 1 from time 0 plays the zoom forward; CloseLodge uses speed −1 from the clip's end
        // to reverse it.
        world.GetComponent<Animation>()["world_zoom"].time = 0;
        world.GetComponent<Animation>().Blend("world_zoom");

        lodge.transform.parent.gameObject.SetActive(true);
        lodge.GetComponent<Image>().canvasRenderer.SetAlpha(0);
        lodge.GetComponent<Image>().CrossFadeAlpha(1, 2, false);

        lodge.transform.parent.GetComponent<Image>().canvasRenderer.SetAlpha(0);
        lodge.transform.parent.GetComponent<Image>().CrossFadeAlpha(0.65f, 2, false);

        // The stored level is zero-based, so a stored 0 shows "Level: 1".
        levelTxt.text = "Level: " + (PlayerPrefs.GetInt("Level") + 1);
    }

    public void CloseLodge()
    {
        world.GetComponent<Animation>()["world_zoom"].speed = -1;
        world.GetComponent<Animation>()["world_zoom"].time = world.GetComponent<Animation>()["world_zoom"].length;
        world.GetComponent<Animation>().Blend("world_zoom");
        lodge.transform.parent.GetComponent<Image>().CrossFadeAlpha(0, 1, false);
        lodge.GetComponent<Image>().CrossFadeAlpha(0, 1, false);
        // The one-second delay matches the one-second fades, so the panel is deactivated only
        // after it has faded.
        Invoke("ResetMainMenu", 1);
    }

    void ResetMainMenu()
    {
        lodge.transform.parent.gameObject.SetActive(false);
        mainMenu.SetActive(true);
    }
}
