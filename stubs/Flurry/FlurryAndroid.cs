// Stand-in for the Flurry analytics SDK for Android: it prints the session start and each event.
using System;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool enableLogging, bool enableCrashReporting) { Console.WriteLine("Flurry: session started"); }
	public static void logEvent(string eventName, bool timed) { Console.WriteLine("Flurry: event " + eventName); }
	public static void endTimedEvent(string eventName) { Console.WriteLine("Flurry: end of " + eventName); }
}
