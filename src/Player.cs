// The start: the host's part that Unity's player plays on the phone. It builds the four levels from the game's scripts,
// gives each public Texture2D field a blank placeholder named after the field (the missing art), and runs frames
// from typed commands on standard input: tap X Y, type TEXT, tilt X Y Z, wait S, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Player {
	public static void Main() {
		Engine.Run(Menu, Game, About, Scores);
		// Ends when input runs out or the game quits, so any commands after a quit are never read.
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) {
			var words = line.Split(' ');
			int frames = 1;
			// An unknown command or an empty line still runs one frame.
			switch (words[0]) {
				case "tap": Engine.tap = new Vector3(Number(words[1]), Number(words[2]), 0); break;
				// Takes everything after "type ", spaces included; a bare "type" gives the empty
				// string.
				case "type": Engine.typed = line.Length > 5 ? line.Substring(5) : ""; break;
				case "tilt": Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
				// One frame is 0.02 s, so "wait 1.5" runs 75 frames. This stays true under a zero
				// timeScale, because only the frame count is fixed.
				case "wait": frames = (int)Math.Round(Number(words[1]) / 0.02f); break;
				// Prints what the last frame drew and runs no frame of its own.
				case "show":
					frames = 0;
					Engine.drawn.ForEach(Console.WriteLine);
					foreach (var g in Engine.scene) Console.WriteLine($"{g.name} {g.transform.position} {g.transform.eulerAngles}");
					Console.WriteLine();
					break;
			}
			while (frames-- > 0 && !Engine.quit) Engine.Frame();
		}
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same in every locale.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	static GameObject Make(string name, float x, float y, params Type[] parts) {
		var g = new GameObject { name = name };
		g.transform.position = new Vector3(x, y, 0);
		foreach (var part in parts) {
			var component = g.AddComponent(part);
			// The placeholder carries the field's name, so the drawn record shows which texture a
			// label or button used.
			foreach (var field in part.GetFields())
				if (field.FieldType == typeof(Texture2D)) field.SetValue(component, new Texture2D { name = field.Name });
		}
		return g;
	}

	static GameObject[] Menu() {
		var spawner = Make("spawnmenu", 0, 15, typeof(spawnmenu));
		// The prefab is never put in the scene, so only its clones run.
		spawner.GetComponent<spawnmenu>().bublik = Make("donut", 0, 0, typeof(Rigidbody), typeof(Collider), typeof(destroy));
		return new[] { Make("menu", 0, 0, typeof(menu)), spawner, Make("light", 0, 0, typeof(light)) };
	}

	static GameObject[] Game() {
		var camera = Make("camera", 0, 0, typeof(BlurEffect));
		camera.tag = "MainCamera";
		// Blur starts off; the game turns it on only while paused.
		camera.GetComponent<BlurEffect>().enabled = false;
		var scene = new List<GameObject> { camera, Make("spawn", 0, 0, typeof(spawn)),
			Make("jet", -5, -4, typeof(explosion)), Make("jet", 5, -4, typeof(explosion2)), Make("light", 0, 0, typeof(light)) };
		for (int i = 0; i < 10; i++) {
			// This gives two rows of five, x from -2 to 2 and y 0 and 1. The first donut starts at
			// x -2.
			var donut = Make("donut", i % 5 - 2, i / 5, typeof(Rigidbody), typeof(Collider));
			donut.GetComponent<Rigidbody>().drag = 3;
			scene.Add(donut);
		}
		// Pegs are triggers with radius 4 at x -7 and 7. A body whose centre comes within 4 of a
		// peg counts as on it.
		foreach (var side in new[] { -7, 7 }) {
			var peg = Make("peg", side, 0.5f, typeof(Collider), typeof(peg));
			peg.GetComponent<Collider>().radius = 4;
			peg.GetComponent<Collider>().isTrigger = true;
			scene.Add(peg);
		}
		return scene.ToArray();
	}

	static GameObject[] About() => new[] { Make("about", 0, 0, typeof(about)) };
	static GameObject[] Scores() => new[] { Make("hiscores", 0, 0, typeof(HiScores)) };
}
