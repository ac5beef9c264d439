/*
 * Drives one capture the way the UI would: it sets camera resolution 256, capture size 64 and
 * count 3 in the input fields, starts grabbing, and runs at most ten frames until grab clears. It
 * then reads back the PNG files and checks that the canvas is hidden and time is paused.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CaptureTests : Scene
{
	[Fact]
	public void CaptureWritesLabelledPngsThenHidesCanvasAndPausesTime()
	{
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		ScreenshotManager screenshotManager = Scenes.Capture("256", "64", "3", folder);
		RunFrames(1);
		screenshotManager.StartGrabbing();
		for (int i = 0; i < 10 && screenshotManager.grab; i++) RunFrames(1);

		string[] files = Directory.GetFiles(Path.Combine(folder, "GeneratedFrames"));
		Assert.Equal(3, files.Length);
		foreach (string file in files)
		{
			byte[] png = File.ReadAllBytes(file);
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
			// A PNG's IHDR width and height are big-endian ints at bytes 16 and 20.
			Assert.Equal((64, 64), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
			// The name holds the ball's two coordinates and a flag.
			Match label = Regex.Match(Path.GetFileName(file), @"^\((.+); (.+); (true|false)\)\.png$");
			float x = float.Parse(label.Groups[1].Value), y = float.Parse(label.Groups[2].Value);
			Assert.InRange(x, 0.29f, 0.71f); // the ball near the middle, moved by the randomness
			Assert.InRange(y, 0.29f, 0.71f);
			Assert.Equal("true", label.Groups[3].Value);
		}
		Assert.False(screenshotManager.cameraResInputField.GetComponentInParent<Canvas>().enabled);
		Assert.Equal(0, Time.timeScale);
		Directory.Delete(folder, true);
	}
}
