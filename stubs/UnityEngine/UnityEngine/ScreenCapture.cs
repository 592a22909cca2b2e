// Stand-in for Unity's ScreenCapture: nothing is drawn, so a screenshot prints "Screenshot: <path>" and writes no file.
using System;

namespace UnityEngine {
	public static class ScreenCapture {
		public static void CaptureScreenshot(string filename) { Console.WriteLine("Screenshot: " + filename); }
	}
}
