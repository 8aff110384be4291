// The start: does Unity's part for the scripts, as a scene would. It builds the wheel (and for backup the
// pedals) in code, calls Start() once, then reads standard input, one line a frame, and calls Update() once
// a line. Usage: dotnet run --project example -- <steering|backup> <desktop|android>
using System;
using System.Globalization;
using UnityEngine;

// Exactly two arguments from the fixed sets are accepted; anything else prints the usage and exits
// with code 2.
if (args.Length != 2 || args[0] is not ("steering" or "backup") || args[1] is not ("desktop" or "android"))
{
	Console.Error.WriteLine("usage: dotnet run --project example -- <steering|backup> <desktop|android>");
	return 2;
}
var scene = new Scene(args[0] == "backup", args[1] == "android");
// ReadLine gives null at the end of input, which ends the loop and the run.
while (Console.ReadLine() is string line)
{
	// A bad line is reported and skipped. Frame throws while parsing, before Update and before the
	// frame number is counted. Words parsed before the bad one, such as a mouse position, stay
	// set.
	try { Console.WriteLine(scene.Frame(line)); }
	catch (FormatException e) { Console.Error.WriteLine($"line '{line}' skipped: {e.Message}"); }
}
return 0;

public class Scene
{
	public readonly GameObject Wheel = Place(200, 200);
	public readonly steering Steering;
	public readonly SteeringBAckup Backup;
	int frame;

	public Scene(bool backup, bool android)
	{
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Screen.height = 720; // of a 1280×720 screen: the scripts read only its height
		// Each input line stands for 0.02 s of play.
		Time.deltaTime = 0.02f;
		Camera.main = new Camera();
		Input.mousePosition = new Vector3();
		if (!backup)
		{
			Steering = Wheel.AddComponent<steering>();
			Steering.Start();
			return;
		}
		Backup = Wheel.AddComponent<SteeringBAckup>();
		// The blank textures must exist before Pedal runs, since each pedal starts out showing its
		// Up texture; a null texture would make Shown throw.
		Backup.accelPress = Blank("accelPress");
		Backup.accelUp = Blank("accelUp");
		Backup.breaksPress = Blank("breaksPress");
		Backup.breaksUp = Blank("breaksUp");
		Backup.gearFoward = Blank("gearFoward");
		Backup.gearReverse = Blank("gearReverse");
		Backup.accelerator = Pedal(1150, 150, Backup.accelUp);
		Backup.breaks = Pedal(1000, 120, Backup.breaksUp);
		Backup.gear = Pedal(850, 120, Backup.gearFoward);
		Backup.Start();
	}

	// Sets the input of one line (mouse X Y, down, up, axis H, touch ID PHASE X Y), plays the frame and tells its outcome.
	public string Frame(string line)
	{
		// The button, axis and touch state are cleared each line, but the mouse position is kept,
		// so a line without "mouse" leaves the pointer where it was.
		Input.mouseButton0Down = Input.mouseButton0Up = false;
		Input.horizontalAxis = 0;
		Input.touches.Clear();
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i++)
		{
			// Next advances the loop's own i, so the for loop resumes after the words a command
			// used up.
			string Next() => ++i < words.Length ? words[i] : throw new FormatException("a word is missing at its end");
			// The invariant culture makes "1.5" parse the same under any locale.
			float Number() => float.Parse(Next(), CultureInfo.InvariantCulture);
			switch (words[i])
			{
				// Arguments are evaluated left to right, so the first number is X.
				case "mouse": Input.mousePosition = new Vector3(Number(), Number(), 0); break;
				case "down": Input.mouseButton0Down = true; break;
				case "up": Input.mouseButton0Up = true; break;
				case "axis": Input.horizontalAxis = Number(); break;
				case "touch":
					int id = int.Parse(Next());
					// The phase is matched ignoring case, so "began" gives TouchPhase.Began.
					if (!Enum.TryParse(Next(), true, out TouchPhase phase)) throw new FormatException($"'{words[i]}' is no touch phase");
					Input.touches.Add(new Touch { fingerId = id, phase = phase, position = new Vector2(Number(), Number()) });
					break;
				default: throw new FormatException($"'{words[i]}' is not a word of the input");
			}
		}
		if (Backup != null) Backup.Update(); else Steering.Update();
		string outcome = $"frame {++frame} angle={F(Backup != null ? Backup.GetAngle() : Steering.GetAngle())} z={F(Wheel.transform.localEulerAngles.z)}"
			+ $" steeringInput={F(Backup != null ? SteeringBAckup.steeringInput : steering.steeringInput)}";
		if (Backup == null) return outcome;
		return outcome + $" forwardInput={F(SteeringBAckup.forwardInput)} breakInput={F(SteeringBAckup.breakInput)} gearInput={F(SteeringBAckup.gearInput)}"
			+ $" accelerator={Shown(Backup.accelerator)} breaks={Shown(Backup.breaks)} gear={Shown(Backup.gear)}";
	}

	/// <summary>
	/// Prints at most three decimals. Anything that rounds to zero, including small negatives such
	/// as -0.0001, prints as "0". For example, 0.18 gives "0.18" and -1 gives "-1".
	/// </summary>
	static string F(float value) => value.ToString("0.###;-0.###;0", CultureInfo.InvariantCulture);

	public static string Shown(Transform pedal) => pedal.renderer.material.mainTexture.name;

	static Texture Blank(string name) => new Texture { name = name };

	static GameObject Place(float x, float y)
	{
		var placed = new GameObject();
		placed.transform.position = new Vector3(x, y, 0);
		return placed;
	}

	static Transform Pedal(float x, float y, Texture shown)
	{
		GameObject pedal = Place(x, y);
		pedal.renderer = new Renderer();
		pedal.renderer.material.mainTexture = shown;
		return pedal.transform;
	}
}
