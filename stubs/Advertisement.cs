// Stand-in for Unity Ads 1.x (UnityEngine.Advertisements), which no registry serves: no ad network
// is reached; showing an ad writes a line and ends with the result held in Advertisement.result.
using System;

namespace UnityEngine.Advertisements {

	public static class Advertisement {
		public static bool isSupported = true;
		public static bool allowPrecache;
		/// <summary>How the next ad ends: Finished, unless a test sets another.</summary>
		public static ShowResult result = ShowResult.Finished;
		static bool initialized;

		public static void Initialize (string appId, bool testMode) {
			initialized = true;
		}

		public static bool isReady () {
			return initialized;
		}

		public static void Show (string zoneId, ShowOptions options) {
			Console.WriteLine ("Ad shown");
			options.resultCallback (result);
		}
	}

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}
}
