// The start: does the engine's part. Builds the scenes in code, loads "Title", runs frames at a fixed
// step and feeds the player's input read from standard input, one command a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		const float Step = 1f / 30f;
		const float Settle = 0.5f;	// a player's pause after each action, so opening windows finish
		const float FindWait = 2f;	// how long a command waits for its object to appear

		public static void Main()
		{
			Start();
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && Command(line))
				;
			EngineHost.Shutdown();
		}

		// Registers the scenes, loads "Title" and runs its first frame.
		public static void Start()
		{
			UnityEngine.Object.DontDestroyOnLoad(SceneKit.Obj("EventSystem", null, typeof(EventSystem)));
			EngineHost.RegisterScene("Title", TitleScene.Build);
			EngineHost.RegisterScene("LevelSelect", LevelSelectScene.Build);
			EngineHost.RegisterScene("GameMain", GameMainScene.Build);
			EngineHost.LoadScene("Title");
			Run(Step);
		}

		// Runs one command line and the frames after it; false at quit.
		public static bool Command(string line)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#"))
				return true;
			if (a[0] == "quit")
				return false;
			try {
				if (Do(a, line.Trim()))
					Run(Settle);
			} catch (Exception e) {
				Console.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
			}
			return true;
		}

		// Runs one command; returns whether the settle frames follow.
		static bool Do(string[] a, string line)
		{
			string arg = a.Length > 1 ? a[1] : "";
			float x = 0, y = 0, dx = 0, dy = 0;
			KeyCode key;
			TouchPhase phase;
			switch (a[0]) {
			case "wait":
				if (!F(a, 1, out x))
					break;
				Run(x);
				return false;
			case "show": Show(); return false;
			case "key":
				if (!Enum.TryParse(arg, true, out key))
					break;
				EngineHost.KeyDown(key);
				return true;
			case "axis":
				if (!F(a, 2, out x))
					break;
				EngineHost.SetAxis(arg, x);
				return true;
			case "gui": EngineHost.GuiClick(line.Substring(4).Trim()); return true;
			case "suspend": EngineHost.Pause(true); EngineHost.Pause(false); return true;
			case "touch":
				if (!Enum.TryParse(arg, true, out phase) || !F(a, 2, out x) || !F(a, 3, out y) || (a.Length > 4 && (!F(a, 4, out dx) || !F(a, 5, out dy))))
					break;
				EngineHost.Touch(phase, new Vector2(x, y), new Vector2(dx, dy));
				return true;
			case "click": case "type": case "press": case "release": case "select":
				return Act(a[0], arg, line.Substring(line.IndexOf(arg, a[0].Length) + arg.Length).Trim());
			}
			Console.WriteLine("[host] cannot read: " + line);
			return false;
		}

		// click, type, press, release or select on the active object named name.
		static bool Act(string what, string name, string text)
		{
			GameObject go = Target(name);
			if (go == null) {
				Console.WriteLine("[host] no active object named " + name);
				return false;
			}
			Button b = go.GetComponent<Button>();
			InputField f = go.GetComponent<InputField>();
			Action act = null;
			if (what == "click" && b != null && b.IsActive() && b.interactable)
				act = b.onClick.Invoke;
			else if (what == "type" && f != null)
				act = () => f.text = text;
			else if (what == "press" && go.GetComponent<IPointerDownHandler>() != null)
				act = () => go.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
			else if (what == "release" && go.GetComponent<IPointerUpHandler>() != null)
				act = () => go.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
			else if (what == "select" && go.GetComponent<ISelectHandler>() != null)
				act = () => go.GetComponent<ISelectHandler>().OnSelect(new BaseEventData());
			if (act == null) {
				Console.WriteLine("[host] " + name + " does not take " + what + (b != null && !b.interactable ? " (not interactable)" : ""));
				return false;
			}
			EventSystem.pending.Enqueue(act);
			EngineHost.Step(Step);
			return true;
		}

		// The active object of that name; waits a little while a window opening in front of it is still on its way.
		static GameObject Target(string name)
		{
			GameObject go = GameObject.Find(name);
			for (float t = 0; go == null && t < FindWait && !EngineHost.QuitRequested; t += Step) {
				EngineHost.Step(Step);
				go = GameObject.Find(name);
				if (go != null)
					Run(Settle);	// it has just appeared: let its window finish opening, as a player would
			}
			return go;
		}

		static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 0.001f && !EngineHost.QuitRequested; t += Step)
				EngineHost.Step(Step);
		}

		static bool F(string[] a, int i, out float v)
		{
			v = 0;
			return i < a.Length && float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		}

		// The texts of a button's active children.
		static IEnumerable<string> Labels(Transform t)
		{
			for (int i = 0; i < t.childCount; i++)
				if (t.GetChild(i).gameObject.activeSelf && t.GetChild(i).GetComponent<Text>() != null)
					yield return t.GetChild(i).GetComponent<Text>().text.Replace("\n", "\\n");
		}

		// The screen as text: active texts, buttons, sliders and input fields, in creation order.
		static void Show()
		{
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
				if (t.transform.parent == null || (t.transform.parent.GetComponent<Button>() == null && t.transform.parent.GetComponent<InputField>() == null))
					Console.WriteLine("text " + t.name + ": " + t.text.Replace("\n", "\\n"));
			foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
				Console.WriteLine("button " + b.name + (b.interactable ? "" : " (not interactable)") + ": " + string.Join(" | ", Labels(b.transform)));
			foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
				Console.WriteLine("slider " + s.name + ": " + s.value.ToString(CultureInfo.InvariantCulture));
			foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
				Console.WriteLine("input " + f.name + ": " + f.text);
			Console.WriteLine("(end of screen)");
		}
	}

	// The engine's event system: what the player does on the screen reaches the game during a frame's Update,
	// the way UI events do, so a scene load it asks for happens at the end of that frame.
	public class EventSystem : MonoBehaviour
	{
		internal static readonly Queue<Action> pending = new Queue<Action>();

		void Update()
		{
			while (pending.Count > 0)
				pending.Dequeue()();
		}
	}
}
