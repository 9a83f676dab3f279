// Stand-in for UnityEngine.Time and Debug: simulated clock advanced by Engine.Frame, log lines appended to a file.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a simulated clock that Advance moves by a given step, scaled by timeScale. Debug
	/// appends each line, stamped with that clock, to LogFilePath and drops IO failures.
	/// </summary>
	public static class Time
	{
		internal static double timeD, unscaledD, realD;
		internal static float frameDelta, unscaledDelta, fixedAccum;
		internal static bool inFixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float time => inFixed ? fixedTime : (float)timeD;
		public static float fixedTime { get; private set; }
		public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
		/// <summary>
		/// Gives the raw frame delta with no smoothing, while Unity smooths it over frames.
		/// </summary>
		public static float smoothDeltaTime => frameDelta;
		public static float unscaledDeltaTime => unscaledDelta;
		public static float unscaledTime => (float)unscaledD;
		/// <summary>
		/// Moves only with the simulated steps, while Unity reads real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup => (float)realD;
		public static float timeSinceLevelLoad => (float)(timeD - SceneManagement.SceneManager.loadTime);

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDelta = step;
			frameDelta = step * timeScale;
			timeD += frameDelta; unscaledD += step; realD += step;
		}
		internal static void FixedAdvance() { fixedTime += fixedDeltaTime; }
		internal static void ResetAll()
		{
			timeD = unscaledD = realD = 0; frameDelta = unscaledDelta = fixedAccum = 0; fixedTime = 0;
			frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		// Host hook: file the log lines are appended to (relative paths are from the current directory).
		public static string LogFilePath = "engine.log";
		static readonly object gate = new object();
		public static bool isDebugBuild = true;

		static void Write(string kind, object message)
		{
			string line = string.Format("[{0:F2}] {1}{2}", Time.realtimeSinceStartup, kind, message);
			lock (gate)
			{
				try { File.AppendAllText(LogFilePath, line + Environment.NewLine); }
				catch (IOException) { }
			}
		}
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogException(Exception exception) => Write("Exception: ", exception);
		public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
	}
}
