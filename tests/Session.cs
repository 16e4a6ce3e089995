using System.IO;
using Example;
using UnityEngine;

// What the job tests share: a game started from the main menu, and what they look at.
static class Session
{
	public static PlayerStateRedux Player { get { return Globals.playerStateRedux; } }
	public static StatsMgr Stats { get { return StatsMgr.Instance; } }
	public static Vector3 Car { get { return Player.groundVehicle.transform.position; } }

	public static Host Play(string commands)
	{
		Host host = new Host(Path.GetTempFileName());
		host.Do("wait 3\nclick Play\nwait 0.1\n" + commands);
		return host;
	}

	// A prefs file that holds the given whole numbers, as an earlier run saved them.
	public static string Saved(params (string, int)[] values)
	{
		string prefs = Path.GetTempFileName();
		using (new Host(prefs))
		{
			foreach ((string key, int value) in values)
				PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
		return prefs;
	}

	// What `show NAME` prints, without the echoed command.
	public static string Show(Host host, string name)
	{
		string s = host.Do("show " + name);
		return s.Substring(s.IndexOf('\n') + 1);
	}
}
