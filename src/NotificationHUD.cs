/*
 * Pops up a notification for each completed mission or rank increase from MissionMgr. It sets the
 * two labels and shows a star for a mission or a trophy for a rank.
 */
using UnityEngine;
using System.Collections;

public class NotificationHUD : MonoBehaviour {

	public UILabel labelLarge;
	public UILabel labelSmall;

	public UISprite iconStar;
	public UISprite iconTrophy;

	void OnEnable() {

		MissionMgr.OnMissionCompleted += OnMissionCompleted;
		MissionMgr.OnRankIncrease += OnRankIncrease;
	}

	void OnDisable() {

		MissionMgr.OnMissionCompleted -= OnMissionCompleted;
		MissionMgr.OnRankIncrease -= OnRankIncrease;
	}

	void OnMissionCompleted (AchievementDefinition mission) {

		// Each notification runs as its own coroutine, so one arriving within these seconds
		// overwrites the labels while the earlier one is still timing out.
		StartCoroutine(OnActivateNotification("Complete: " + mission.name, mission.description, false));

	}

	void OnRankIncrease (AchievementCategory newRank) {

		StartCoroutine(OnActivateNotification(newRank.name, "You've advanced to a new rank!", true));

	}

	public IEnumerator OnActivateNotification(string someStrLarge, string someStrSmall, bool isRankIncrease) {

		Debug.Log("Showing Notification: labelLarge: " + someStrLarge + ", labelSmall: " + someStrSmall);

		labelLarge.text = someStrLarge;
		labelSmall.text = someStrSmall;

		iconStar.enabled = !isRankIncrease;
		iconTrophy.enabled = isRankIncrease;

		gameObject.SendMessage("Play", true);
		yield return new WaitForSeconds(3f);

		gameObject.SendMessage("Play", false);
		yield return new WaitForSeconds(1f);
	}
}
