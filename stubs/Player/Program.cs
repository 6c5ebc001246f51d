// Stand-in for the Unity player (the host program): starts the "_Start" scene, runs the frame loop and takes typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	private static int s_idleFrames = 30;
	private const int MAX_FRAMES_PER_COMMAND = 3600;

	public static int Main(string[] p_args)
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "MadSnowboardingVR");
		for (int i = 0; i + 1 < p_args.Length; i++)
		{
			if (p_args[i] == "--data") { dataPath = p_args[i + 1]; }
			else if (p_args[i] == "--screen")
			{
				string[] size = p_args[i + 1].Split('x');
				Screen.SetResolutionForPlayer(int.Parse(size[0]), int.Parse(size[1]));
			}
		}
		Directory.CreateDirectory(dataPath);
		// Unity derives persistentDataPath from the platform and the product; here it is a folder
		// under the temp path unless --data names another.
		Application.SetPersistentDataPathForPlayer(Path.GetFullPath(dataPath));
		Scenes.Register();
		PlayerLoop.Start("_Start");
		RunUntilIdle();

		string line;
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("//")) { continue; }
			Console.WriteLine("> " + line);
			if (!Execute(line)) { break; }
			RunUntilIdle();
		}
		Console.Out.Flush();
		return 0;
	}

	private static bool Execute(string p_line)
	{
		int space = p_line.IndexOf(' ');
		string command = space < 0 ? p_line : p_line.Substring(0, space);
		string argument = space < 0 ? string.Empty : p_line.Substring(space + 1).Trim();
		switch (command)
		{
			case "quit": return false;
			case "show": Show(); break;
			case "frames": RunFrames(int.Parse(argument)); break;
			case "idle": s_idleFrames = int.Parse(argument); break;
			case "wait":
				float end = Time.realtimeSinceStartup + float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture);
				while (Time.realtimeSinceStartup < end && !PlayerLoop.QuitRequested) { Frame(); }
				break;
			case "click":
				GUIRecorder.Control control = FindControl(argument);
				if (control == null) { Console.WriteLine("no control " + argument); }
				else { GUIRecorder.QueueMouseClick(control.ScreenRect.center); }
				break;
			case "type": GUIRecorder.QueueText(argument); break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), argument, true);
				Input.SimulateKey(key);
				GUIRecorder.QueueKey(key);
				break;
			case "touch":
				string[] xy = argument.Split(' ');
				Input.SimulateTouch(new Vector2(float.Parse(xy[0]), float.Parse(xy[1])));
				break;
			case "wheel":
				string[] wheel = argument.Split(' ');
				GUIRecorder.QueueScrollWheel(new Vector2(float.Parse(wheel[0]), float.Parse(wheel[1])), float.Parse(wheel[2]));
				break;
			case "press":
				Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.name == argument);
				if (button == null) { Console.WriteLine("no button " + argument); }
				else { button.onClick.Invoke(); }
				break;
			case "trigger":
				string[] names = argument.Split(' ');
				GameObject a = GameObject.Find(names[0]), b = GameObject.Find(names[1]);
				if (a == null || b == null) { Console.WriteLine("no object " + (a == null ? names[0] : names[1])); }
				else { Physics.ReportTrigger(a, b); }
				break;
			case "texture": // what the named object's renderer shows (no renderer here to look at)
				GameObject shown = GameObject.Find(argument);
				Renderer renderer = shown != null ? shown.GetComponent<Renderer>() : null;
				Console.WriteLine(renderer == null ? "no renderer " + argument : "texture " + argument + " " + (renderer.material.mainTexture != null ? renderer.material.mainTexture.name : "none"));
				break;
			case "find": // where the named object stands in the scene (no renderer here to look at)
				GameObject found = GameObject.Find(argument);
				if (found == null) { Console.WriteLine("no object " + argument); break; }
				string path = found.name;
				for (Transform parent = found.transform.parent; parent != null; parent = parent.parent) { path = parent.name + "/" + path; }
				Console.WriteLine("object " + path + " at " + found.transform.position);
				break;
			default: Console.WriteLine("unknown command " + command); break;
		}
		return true;
	}

	private static GUIRecorder.Control FindControl(string p_name)
	{
		var controls = GUIRecorder.LastRepaint;
		if (p_name.StartsWith("#") && int.TryParse(p_name.Substring(1), out int index))
		{
			return index >= 0 && index < controls.Count ? controls[index] : null;
		}
		return controls.FirstOrDefault(c => c.Clickable && (c.Text?.Replace("\n", "\\n") == p_name || c.Style == p_name || c.Texture == p_name));
	}

	private static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		var controls = GUIRecorder.LastRepaint;
		for (int i = 0; i < controls.Count; i++)
		{
			GUIRecorder.Control c = controls[i];
			Rect r = c.ScreenRect;
			Console.WriteLine(string.Format("#{0} {1}{2} \"{3}\" style={4}{5} rect=({6:0},{7:0},{8:0},{9:0})", i, c.Kind, c.Clickable ? "" : " (disabled)",
				(c.Text ?? string.Empty).Replace("\n", "\\n"), c.Style, c.Texture != null ? " texture=" + c.Texture : "", r.x, r.y, r.width, r.height));
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy))
		{
			Console.WriteLine("text " + text.name + " \"" + (text.text ?? string.Empty).Replace("\n", "\\n") + "\"");
		}
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy))
		{
			Console.WriteLine("button " + button.name);
		}
	}

	private static string s_loggedScene;

	private static void Frame()
	{
		PlayerLoop.RunFrame();
		if (s_loggedScene != Application.loadedLevelName)
		{
			s_loggedScene = Application.loadedLevelName;
			Console.WriteLine("scene loaded: " + s_loggedScene);
		}
	}

	private static void RunFrames(int p_count)
	{
		for (int i = 0; i < p_count && !PlayerLoop.QuitRequested; i++) { Frame(); }
	}

	/// runs frames until the scene has stayed the same and no web request has been open for a moment
	private static void RunUntilIdle()
	{
		string scene = Application.loadedLevelName;
		int stable = 0;
		// Unity runs frames on its own without pause; here frames run only after a command, until
		// idle or for at most MAX_FRAMES_PER_COMMAND frames.
		for (int i = 0; i < MAX_FRAMES_PER_COMMAND && stable < s_idleFrames && !PlayerLoop.QuitRequested; i++)
		{
			Frame();
			if (WWW.OpenRequests > 0) { System.Threading.Thread.Sleep(2); stable = 0; }
			else if (scene != Application.loadedLevelName) { scene = Application.loadedLevelName; stable = 0; }
			else { stable++; }
		}
	}
}
