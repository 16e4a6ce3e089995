/*
 * Holds the name and score labels of one leaderboard row.
 */
using UnityEngine;

public class LeaderboardEntry : MonoBehaviour {
	public UILabel labelPlayerName;
	public UILabel labelScore;
}
