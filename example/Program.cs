// The start: builds Level1, runs one frame, then plays the host's part one command a line (see README.md)
// and prints what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Frames run since start, shown in each printed header; Step adds one per Engine.Frame.
	/// </summary>
	static int frame;

	public static void Main(string[] args)
	{
		// Invariant culture, so numbers parse and print with a dot whatever the machine's locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		// Passing --browser makes Application.isWebPlayer, and so game.inBrowser, true.
		Application.isWebPlayer = args.Contains("--browser");
		Level1.Register();
		Application.LoadLevel("Level1");
		// One frame runs Start before the first print.
		Step(1);
		Print();
		string line;
		// Stops at the end of input or once a script has called Application.Quit.
		while (!Application.quitting && (line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			// wait N runs N frames; at 0.02 s a frame, wait 50 is one second of game time.
			if (words[0] == "wait") {
				Step(int.Parse(words[1]));
			} else if (words[0] == "tap") {
				// tap X Y clicks that screen point; the next frame sends OnMouseDown to what lies
				// under it.
				Engine.Click(float.Parse(words[1]), float.Parse(words[2]));
				Step(1);
			} else if (words[0] == "request") {
				// request DATA NAME TEXT: a friend with that one-word NAME, added if new, sends
				// the player an app request, and no frame runs; e.g. request gift Ann hi there.
				FB.graph.Receive(words[2], words[1], string.Join(" ", words.Skip(3)));
			} else {
				// Any other word is a message to the object global, with the rest of the line
				// joined as its argument, or null when there is none.
				GameObject.Find("global").SendMessage(words[0], words.Length > 1 ? string.Join(" ", words.Skip(1)) : null);
				Step(1);
			}
			if (!Application.quitting) Print();
		}
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++, frame++) Engine.Frame();
	}

	static void Print()
	{
		var cc = GameObject.Find("global").GetComponent<CameraControl>();
		var cam = Camera.main.transform;
		// Tilt maps localEulerAngles.x from 0..360 to -180..180: 350 gives ((350 + 540) % 360) -
		// 180 = -10.
		Console.WriteLine($"== frame {frame}: camera x {cam.position.x:F2} tilt {Mathf.DeltaAngle(0, cam.localEulerAngles.x):F2} rotation {cam.rotation.x:F4} {cam.rotation.y:F4} {cam.rotation.z:F4} {cam.rotation.w:F4}, hp bar {cc.live_bar.localScale.x:F2}, {(cc.isPlaying ? "playing" : "not playing")}");
		Console.WriteLine("   ui: " + Describe(GameObject.Find("Canvas").transform));
		foreach (var o in GameObject.FindGameObjectsWithTag("npc")) {
			var c = o.GetComponent<SimpleCharacterEntity>();
			var at = Camera.main.WorldToScreenPoint(c.CharacterRenderer.bounds.center);
			// Trim drops the space left over when the state or the parameter list is empty.
			var anim = c.CharacterAnimator.enabled ? c.CharacterAnimator.state + " " + string.Join(" ", c.CharacterAnimator.parameters.Select(p => p.Key + "=" + p.Value)) : "ragdoll";
			Console.WriteLine($"   {c.CharacterType} hp {c.hp} at x {o.transform.position.x:F2} z {o.transform.position.z:F2}, screen {at.x:F0} {at.y:F0}, {anim.Trim()}");
		}
		foreach (drive d in UnityEngine.Object.FindObjectsOfType(typeof(drive))) Console.WriteLine($"   vehicle {d.name} at x {d.transform.position.x:F2} z {d.transform.position.z:F2}");
		foreach (patrol p in UnityEngine.Object.FindObjectsOfType(typeof(patrol))) Console.WriteLine($"   patrol {p.name} at x {p.transform.position.x:F2} z {p.transform.position.z:F2}");
		foreach (entity e in UnityEngine.Object.FindObjectsOfType(typeof(entity))) {
			var at = Camera.main.WorldToScreenPoint(e.transform.position);
			Console.WriteLine($"   target {e.name} hp {e.hp} at x {e.transform.position.x:F2} z {e.transform.position.z:F2}, screen {at.x:F0} {at.y:F0}");
		}
	}

	// An object of the UI: its name, its text, the state its animator played, and its active children in brackets.
	static string Describe(Transform t)
	{
		var text = t.GetComponent<Text>();
		var animator = t.GetComponent<Animator>();
		// Only children whose own active flag is set are described, each one recursively.
		var children = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(Describe).ToArray();
		return t.name + (text ? "=" + text.text : "") + (animator && animator.state != "" ? " (" + animator.state + ")" : "")
			+ (children.Length > 0 ? "[" + string.Join(", ", children) + "]" : "");
	}
}
