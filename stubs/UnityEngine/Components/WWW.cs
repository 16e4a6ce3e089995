// Stands in for the engine's WWW: a real HTTP GET on a background task; text is null until it succeeds.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> task;
		public readonly string url;

		public WWW(string url) {
			this.url = url;
			task = Get(url);
		}
		static async Task<string> Get(string url) { return await http.GetStringAsync(url); }

		public bool isDone { get { return task.IsCompleted; } }
		// The simulated clock does not run during a download: the player loop waits for it (up to the timeout).
		internal bool Await() { Task.WhenAny(task, Task.Delay(http.Timeout)).Wait(); return task.IsCompleted; }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : null; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "timed out" : null; } }
	}
}
