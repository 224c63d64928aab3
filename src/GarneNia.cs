/*
 * Static helpers for additive colour mixing, screenshot saving, random ints with chosen bound
 * inclusiveness, a single quit request and a yield instruction with a timeout.
 */
using System.IO;
using UnityEngine;

public static class GarneNia
{
	private static bool isQuitting = false;

	public static Color CombineColor(Color left, Color right)
	{
		Color color = Color.clear;

		// Channels are added and clamped to 0..1, so 0.8 plus 0.5 gives 1.
		color.r = Mathf.Clamp(left.r + right.r, 0, 1);
		color.g = Mathf.Clamp(left.g + right.g, 0, 1);
		color.b = Mathf.Clamp(left.b + right.b, 0, 1);
		color.a = Mathf.Clamp(left.a + right.a, 0, 1);

		return color;
	}

	public static void CaptureScreenshot(string directory, string name, int superSize = 0)
	{
		// The folder is created first when missing.
		if (!Directory.Exists(directory))
		{
			Directory.CreateDirectory(directory);
		}

		ScreenCapture.CaptureScreenshot(Path.Combine(directory, name), superSize);
	}

	/// <summary>
	/// Wraps UnityEngine.Random.Range(int min, int max). Signature change to change inclusiveness.
	/// </summary>
	/// <param name="min">minimum number</param>
	/// <param name="max">maximum number</param>
	/// <param name="minInclusive">is min inclusive</param>
	/// <param name="maxInclusive">is max inclusive</param>
	public static int RandomRange(int min = 0, int max = 1, bool minInclusive = true, bool maxInclusive = true)
	{
		// Random.Range for ints excludes max, so adding one makes it inclusive. With the defaults
		// 0 and 1, this calls Random.Range(0, 2) and returns 0 or 1.
		min = (minInclusive) ? min : min + 1;
		max = (maxInclusive) ? max + 1: max;

		return Random.Range(min, max);
	}

	public static void Quit()
	{
		// Only the first call in a run reaches Application.Quit.
		if (!isQuitting)
		{
			isQuitting = true;
			Application.Quit();
		}
	}


	public class WaitForCoroutineOrTimeout : CustomYieldInstruction
	{
		private float waitTime;
		private Coroutine waitRoutine;

		public WaitForCoroutineOrTimeout(Coroutine routine, float timeout)
		{
			this.waitRoutine = routine;
			this.waitTime = (Time.time + timeout);
		}

		public override bool keepWaiting
		{
			get
			{
				// Keeps waiting while a routine reference was given and the deadline fixed at
				// construction has not passed.
				return waitRoutine != null && Time.time < waitTime;
			}
		}
	}


}
