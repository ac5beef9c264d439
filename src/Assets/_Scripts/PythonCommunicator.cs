/*
 * On a worker thread, each round sends CommunicationManager's ball position to a server on
 * localhost port 5555, busy-waits for the reply and passes it to MoveServos, repeating until
 * Running is cleared.
 */
using UnityEngine;
using System;
using AsyncIO;
using NetMQ;
using NetMQ.Sockets;

/// <summary>
/// Unity client / Python server
/// </summary>

public class PythonCommunicator : RunAbleThread
{
	public CommunicationManager communicationManager;


	protected override void Run()
	{
		ForceDotNet.Force();
		using (var client = new RequestSocket())
		{
			client.Connect("tcp://localhost:5555");

			String ballPos = null;
			bool gotMessage = false;
			string messageOut = null;

			while (Running)
			{
				ballPos = communicationManager.GetBallPosition();

				while (Running && !client.TrySendFrame(ballPos)) ;

				while (Running)
				{
					gotMessage = client.TryReceiveFrameString(out messageOut); // this returns true if it's successful
					if (gotMessage) break;
				}

				if (gotMessage) communicationManager.MoveServos(messageOut);
			}
		}
		NetMQConfig.Cleanup(block: true);
	}
}
