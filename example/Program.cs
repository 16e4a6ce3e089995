// The game's console host: `--prefs FILE`, then one command a line from stdin (see README).
using System;

namespace Example {
	public static class Program {
		public static void Main(string[] args) {
			string prefs = "game.prefs";
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--prefs")
					prefs = args[++i];
			using (Host host = new Host(prefs)) {
				string line;
				while ((line = Console.ReadLine()) != null)
					Console.Write(host.Do(line));
			}
		}
	}
}
