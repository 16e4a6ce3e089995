// Stand-in for the iXHighScore leaderboard binding: keeps the scores posted in this run, best per player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iXHighScoreBinding : MonoBehaviour {
	public event PostEventHandler OnConnectionFailed;
	public event PostEventHandler OnConnectionSuccess;
	public event PostEventHandler OnGetScoreFailed;
	public event GetInfoEventHandler OnGetScoreSuccess;
	public event PostEventHandler OnTrackFailed;
	public event PostEventHandler OnTrackSuccess;
	public event PostEventHandler OnBadKeyUsed;

	static List<Score> scores = new List<Score>();

	public IEnumerator postPlayerName(string name, string device, string language, int gameId) {
		Debug.Log("Leaderboard: player " + name + " (" + device + ", " + language + ")");
		if (OnConnectionSuccess != null)
			OnConnectionSuccess("0", "player registered");
		yield break;
	}

	public IEnumerator postPlayerScore(string name, string score, string mode) {
		float value;
		if (!float.TryParse(score, out value)) {
			if (OnTrackFailed != null)
				OnTrackFailed("1", "bad score: " + score);
			yield break;
		}
		int i = scores.FindIndex(s => s.pseudoname == name && s.mode == mode);
		if (i < 0 || scores[i].score < (int)value) {
			Score s = new Score { pseudoname = name, score = (int)value, mode = mode, date = DateTime.Now.ToString("yyyy-MM-dd") };
			if (i < 0)
				scores.Add(s);
			else
				scores[i] = s;
		}
		if (OnTrackSuccess != null)
			OnTrackSuccess("0", "score posted");
	}

	public IEnumerator getGlobalTOPX(string mode) {
		List<Score> top = scores.Where(s => s.mode == mode).OrderByDescending(s => s.score).ToList();
		for (int i = 0; i < top.Count; i++) {
			Score s = top[i];
			s.position = i + 1;
			top[i] = s;
		}
		if (OnGetScoreSuccess != null)
			OnGetScoreSuccess("0", top.Count + " scores", top);
		yield break;
	}
}
