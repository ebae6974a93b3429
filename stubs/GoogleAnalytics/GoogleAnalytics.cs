// Plain stand-in for the Google Analytics plugin: records the last screen logged, sends nothing.
public class GoogleAnalytics
{
	public static GoogleAnalytics instance = new GoogleAnalytics();
	public string lastScreen;

	public void LogScreen(string name) { lastScreen = name; }
}
