using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes and reads what the scripts put on the screen.</summary>
static class Play
{
	public static void Load(string scene, int intro = 1, System.Action before = null)
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("intro", intro);
		CheckWars.SelectedEvent = null;
		UnityEngine.Random.InitState(4);
		Scenes.Register();
		Engine.LoadScene(scene);
		if (before != null)
		{
			before();
		}
		Host.Frame();
	}

	/// <summary>The map with the given country chosen and its simulation's first month run.</summary>
	public static CheckWars Choose(string country)
	{
		Load("WorldMap");
		Host.Click("Begin");
		Host.Click(country);
		Host.Click("Select");
		Host.Wait(0.55f);
		return Wars;
	}

	/// <summary>Opens the politics panel, picks a politic against a country and clicks the country.</summary>
	public static void Against(int option, string target)
	{
		Host.Click("Politics menu");
		Host.Click("Option" + option);
		Host.Click(target);
	}

	public static CheckWars Wars
	{
		get { return GameObject.Find("Countries").GetComponent<CheckWars>(); }
	}

	public static Country Land(string name)
	{
		return GameObject.Find(name).GetComponent<Country>();
	}

	public static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	public static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>Runs frames until the next simulated month has begun.</summary>
	public static void Month()
	{
		string date = Text("Year");
		for (int frames = 0; frames < 1000 && Text("Year") == date; frames++)
		{
			Host.Frame();
		}
	}
}
