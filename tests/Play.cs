using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Level1 as the example builds it, on fresh PlayerPrefs and a fresh Facebook graph, with what the game prints kept.
public abstract class Play
{
	protected readonly StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts on a freshly loaded level.
	/// </summary>
	protected Play() => Open();

	protected static GameObject global => GameObject.Find("global");
	protected static CameraControl cc => global.GetComponent<CameraControl>();
	protected static FacebookGame fg => global.GetComponent<FacebookGame>();

	protected void Open(bool browser = false, bool fresh = true)
	{
		Console.SetOut(output);
		// With fresh false, saved prefs and the graph carry over, as when the game is reopened.
		if (fresh) {
			PlayerPrefs.DeleteAll();
			FB.graph = new FB.Graph();
		}
		Application.isWebPlayer = browser;
		// A quit from an earlier run must not carry into this one.
		Application.quitting = false;
		Level1.Register();
		Application.LoadLevel("Level1");
		// One frame lets the loaded level run before the test inspects it.
		Frames(1);
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame();
	}

	protected static void Send(string message, string value = null)
	{
		global.SendMessage(message, value);
		Frames(1);
	}

	// A tap on the screen where the point is seen, and the frames that the bullet takes to reach it.
	protected static void Tap(Vector3 point)
	{
		var at = Camera.main.WorldToScreenPoint(point);
		Engine.Click(at.x, at.y);
		Frames(3);
	}

	protected static SimpleCharacterEntity[] Characters(string type = null) =>
		GameObject.FindGameObjectsWithTag("npc").Select(o => o.GetComponent<SimpleCharacterEntity>()).Where(c => type == null || c.CharacterType == type).ToArray();

	protected static string Text(string path) => GameObject.Find("Canvas").transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;

	protected static bool Shown(string path) => GameObject.Find("Canvas").transform.Find(path).gameObject.activeInHierarchy;
}
