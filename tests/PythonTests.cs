/*
 * Plays the Python server on port 5555 with a reply socket, answering the scene's requests while
 * frames run. Answer waits up to five seconds for a request and sends a given reply;
 * RunFramesUntil steps frames with 10 ms pauses, at most 500, until a condition holds.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;
using Xunit;

// The test is the Python server's peer
public class PythonTests : Scene
{
	readonly ResponseSocket server = new ResponseSocket("@tcp://localhost:5555");

	public override void Dispose()
	{
		server.Dispose(); // the thread's cleanup waits for every socket
		base.Dispose();
	}

	string Answer(string reply)
	{
		Assert.True(server.TryReceiveFrameString(TimeSpan.FromSeconds(5), out string request));
		server.SendFrame(reply);
		return request;
	}

	static void RunFramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			RunFrames(1);
			Thread.Sleep(10);
		}
	}

	[Fact]
	public void SendsBallPositionAndMovesBoardByReply()
	{
		BoardController board = Scenes.Python().boardController;
		RunFrames(1);
		Answer("300 -200"); // may have been sent before the first step
		string request = Answer("300 -200");
		Assert.Matches(@"^\d\.\d{4} \d\.\d{4}$", request);
		Vector2 viewport = Camera.main.WorldToViewportPoint(board.ball.transform.position);
		string[] sent = request.Split();
		// The sent values match the camera's viewport point to within 0.006, wider than the four
		// decimals sent.
		Assert.Equal(viewport.x, float.Parse(sent[0]), 0.006f);
		Assert.Equal(viewport.y, float.Parse(sent[1]), 0.006f);
		RunFramesUntil(() => board.boardTargetAngle.z != 0);
		// Each reply unit tilts the board 0.010596 degrees: 300 gives z 3.1788 and -200 gives x
		// -2.1192.
		Assert.Equal(-200 * 0.010596f, board.boardTargetAngle.x, 4);
		Assert.Equal(300 * 0.010596f, board.boardTargetAngle.z, 4);

		Answer("abc 100"); // not a number: that axis stays at 0
		RunFramesUntil(() => board.boardTargetAngle.z == 0);
		Assert.Equal(100 * 0.010596f, board.boardTargetAngle.x, 4);
		Assert.Equal(0, board.boardTargetAngle.z);
	}

	[Fact]
	public void HelloClientGetsReplyAndStopsWithScene()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		Scenes.Hello();
		RunFrames(1);
		Assert.Equal("Hello", Answer("World"));
		Assert.True(server.TryReceiveFrameString(TimeSpan.FromSeconds(5), out string next)); // the next one waits unanswered
		server.Dispose();
		// EndScene runs on a task so that a shutdown that hangs fails the five-second wait instead
		// of blocking.
		Assert.True(Task.Run(PlayerLoop.EndScene).Wait(5000));
		Assert.Contains("Received World", log.ToString());
	}
}
