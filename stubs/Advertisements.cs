// Plain stand-in for the engine's ad service: nothing is fetched or played; each ad shown is written to the console.
using System;

namespace UnityEngine.Advertisements {

public enum ShowResult { Failed, Skipped, Finished }

public class ShowOptions {
	public Action<ShowResult> resultCallback;
}

public static class Advertisement {
	private static bool initialized;
	// The result of the next ad; a test may set another.
	public static ShowResult nextResult = ShowResult.Finished;
	
	public static bool isSupported { get { return true; } }
	
	public static void Initialize(string gameId, bool testMode) {
		initialized = true;
	}
	
	public static bool isReady(string zone) {
		return initialized;
	}
	
	public static void Show(string zone, ShowOptions options) {
		Console.WriteLine("Ad shown: " + zone);
		ShowResult result = nextResult;
		nextResult = ShowResult.Finished;
		if (options != null && options.resultCallback != null) options.resultCallback(result);
	}
}

}
