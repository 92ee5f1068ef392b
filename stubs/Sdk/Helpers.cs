// Stand-ins for small outside helpers: UnbiasedTime (a clock the player cannot move; here the
// machine's clock), SecurityPlayerPrefs (protected PlayerPrefs; here stored through
// UnityEngine.PlayerPrefs), and namespaces the game only names in `using` lines.
using System;
using UnityEngine;

public class UnbiasedTime
{
	static readonly UnbiasedTime instance = new UnbiasedTime();
	public static UnbiasedTime Instance { get { return instance; } }

	public DateTime Now() { return DateTime.Now; }
}

public static class SecurityPlayerPrefs
{
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static void Save() { PlayerPrefs.Save(); }
}

// A namespace shows in a referenced assembly only through a type, hence the empty anchors.
namespace OrbCreationExtensions { internal static class NamespaceAnchor { } }
namespace OrbCreationExtensions.UI { internal static class NamespaceAnchor { } }
namespace Stores { internal static class NamespaceAnchor { } }
