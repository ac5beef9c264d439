// Stands in for the Python controller server: on port 5555 of this machine it answers a ball position "x y"
// with two servo values "a b" that pull the ball towards the centre, and any other request with "World".
using System;
using System.Globalization;
using NetMQ;
using NetMQ.Sockets;

const float gain = 1300; // proportional, as PIDControllerModule.KP

using ResponseSocket server = new ResponseSocket("@tcp://localhost:5555");
Console.WriteLine("Python controller stand-in on tcp://localhost:5555");
while (true)
{
	string request = server.ReceiveFrameString();
	string[] values = request.Split();
	string reply = "World";
	if (values.Length == 2
		&& float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
		&& float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
		// the ball off the board (-666) gets a level board; channels and signs as Ballance gives its servos
		reply = x < 0 ? "0 0" : $"{Math.Round(gain * (0.5f - x))} {Math.Round(-gain * (0.5f - y))}";
	server.SendFrame(reply);
}
