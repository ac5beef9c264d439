// Does Unity's part for each job: builds its scene in code, runs its frames and ends the scene.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

// What each job's Unity scene would hold, with inspector values set as fields
public static class Scenes
{
	public static Camera MainCamera()
	{
		Camera camera = new GameObject().AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 10, 0); // straight above the board
		// The view spans orthographicSize either side of the camera in z, so 0.5 gives one unit
		// and a ball at z -0.1 reads viewport y 0.4.
		camera.orthographicSize = 0.5f;
		return camera;
	}

	// the camera, the board with its joint and controller, and a ball off the centre
	public static BoardController Board()
	{
		// The camera is kept only for Camera.main, which finds it in the scene.
		MainCamera();
		GameObject board = new GameObject();
		BoardController boardController = board.AddComponent<BoardController>();
		boardController.boardJoint = board.AddComponent<ConfigurableJoint>();
		boardController.board = board;
		boardController.boardAngleLimits = new Vector3(15, 0, 15);
		boardController.ball = new GameObject();
		boardController.ball.transform.position = new Vector3(0.15f, 0.1f, -0.1f);
		boardController.ball.AddComponent<Rigidbody>();
		// Below y -1 the ball counts as fallen; the respawn test drops it to -5.
		boardController.ball.AddComponent<BallRespawner>().thresholdY = -1;
		return boardController;
	}

	public static Ballance Ballance()
	{
		Ballance ballance = new GameObject().AddComponent<Ballance>();
		ballance.boardController = Board();
		ballance.changePositionTimeDelta = 2;
		ballance.changePositionRadius = 0.2f;
		// A square screen makes the camera's aspect 1, so x spans one unit as z does.
		new GameObject().AddComponent<SetResolution>().targetResolution = new Vector2Int(800, 800);
		return ballance;
	}

	public static Ballance Optimize()
	{
		Ballance ballance = Ballance();
		ballance.optimizePID = true;
		return ballance;
	}

	// the board driven by the Python controller instead of Ballance
	public static CommunicationManager Python()
	{
		CommunicationManager communicationManager = new GameObject().AddComponent<CommunicationManager>();
		communicationManager.boardController = Board();
		return communicationManager;
	}

	// the capture tool on the camera's object, a ball, and the UI's canvas with its four input fields
	public static ScreenshotManager Capture(string cameraResolution, string captureResolution, string captureCount, string savePath)
	{
		ScreenshotManager screenshotManager = MainCamera().gameObject.AddComponent<ScreenshotManager>();
		screenshotManager.randomness = 0.2f;
		screenshotManager.ball = new GameObject().transform;
		screenshotManager.ball.position = new Vector3(0.1f, 0, -0.05f);
		Transform canvas = new GameObject().AddComponent<Canvas>().transform;
		InputField Field(string text)
		{
			InputField inputField = new GameObject().AddComponent<InputField>();
			inputField.transform.parent = canvas;
			inputField.text = text;
			return inputField;
		}
		screenshotManager.cameraResInputField = Field(cameraResolution);
		screenshotManager.captureResInputField = Field(captureResolution);
		screenshotManager.captureCountInputField = Field(captureCount);
		screenshotManager.savePathInputField = Field(savePath);
		return screenshotManager;
	}

	public static HelloClient Hello() => new GameObject().AddComponent<HelloClient>();
}

public static class Program
{
	public static void Main(string[] args)
	{
		// With no argument the name reads as empty and falls through to the usage text.
		switch (args.Length > 0 ? args[0] : "")
		{
			case "ballance":
				Ballance ballance = Scenes.Ballance();
				for (int frame = 1; frame <= 400; frame++)
				{
					PlayerLoop.RunFrame();
					if (frame % 25 == 0) Print(frame, ballance);
				}
				break;
			case "optimize":
				Ballance optimized = Scenes.Optimize();
				Vector3 gains = Vector3.zero;
				// Ends early once the optimizer disables Ballance, which happens after its last
				// candidate.
				for (int frame = 1; frame <= 6000 && optimized.enabled; frame++) // a few candidates of the search
				{
					PlayerLoop.RunFrame();
					// Prints once per candidate, when its gains first show up.
					if (!gains.Equals(optimized.pidController.GetKPID()))
					{
						gains = optimized.pidController.GetKPID();
						Console.WriteLine($"frame {frame}: testing KP {gains.x} KI {gains.y} KD {gains.z}");
					}
				}
				break;
			case "capture":
				// Needs all four further arguments; with fewer, this throws
				// IndexOutOfRangeException.
				ScreenshotManager screenshotManager = Scenes.Capture(args[1], args[2], args[3], args[4]);
				// Taken before grabbing, so only files this run writes are listed, not older ones
				// left in the folder.
				DateTime start = DateTime.UtcNow;
				// Start runs only within the first frame, so it has to come before StartGrabbing.
				PlayerLoop.RunFrame();
				screenshotManager.StartGrabbing(); // as the UI's button
				while (screenshotManager.grab) PlayerLoop.RunFrame();
				foreach (string file in Directory.GetFiles(args[4] + "/GeneratedFrames").Where(f => File.GetLastWriteTimeUtc(f) >= start))
					Console.WriteLine(file);
				break;
			case "python":
				CommunicationManager communicationManager = Scenes.Python();
				// Radius 0.3 at 0.03 radians a frame: 240 frames make 7.2 radians, a little over
				// one turn.
				for (int frame = 1; frame <= 240; frame++)
				{
					// no physics here: the scene rolls the ball around the board itself
					communicationManager.boardController.ball.transform.position = new Vector3(0.3f * MathF.Cos(frame * 0.03f), 0.1f, 0.3f * MathF.Sin(frame * 0.03f));
					RunFrameInRealTime();
					if (frame % 20 == 0)
						Console.WriteLine($"frame {frame}: ball sent \"{communicationManager.GetBallPosition()}\" board angle ({communicationManager.boardController.boardTargetAngle.x:0.00}, {communicationManager.boardController.boardTargetAngle.z:0.00})");
				}
				break;
			case "hello":
				Scenes.Hello();
				for (int frame = 1; frame <= 120; frame++) RunFrameInRealTime();
				break;
			default:
				Console.WriteLine("usage: dotnet run --project example -- ballance|optimize|python|hello, or capture <camera resolution> <capture resolution> <count> <folder>");
				return;
		}
		// Sends OnDestroy, which the hello scene needs to stop its thread; the usage case returns
		// before this, having built nothing.
		PlayerLoop.EndScene();
	}

	// a scene that talks to another thread paces its frames at the physics step
	static void RunFrameInRealTime()
	{
		PlayerLoop.RunFrame();
		// With the default fixedDeltaTime of 0.02 this sleeps 20 ms.
		Thread.Sleep((int)(Time.fixedDeltaTime * 1000));
	}

	static void Print(int frame, Ballance ballance)
	{
		BoardController board = ballance.boardController;
		Console.WriteLine($"frame {frame}: ball {board.GetBallPosition().ToString("0.000")} target {ballance.targetPos.ToString("0.000")} servos ({ballance.servoController.servo_actual_pos[0]}, {ballance.servoController.servo_actual_pos[1]}) board angle ({board.boardTargetAngle.x:0.00}, {board.boardTargetAngle.z:0.00})");
	}
}
