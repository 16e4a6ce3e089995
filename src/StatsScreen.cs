/*
 * Shows the wallet and all-time records on the stats menu. The labels refresh when the screen is
 * enabled with StatsMgr ready, or when MenuManager_R announces the screen as shown; the screen
 * deactivates itself when announced as hidden.
 */
using UnityEngine;

public class StatsScreen : MonoBehaviour 
{
    public UILabel CoinBalanceLabel;
    public UILabel HighestScoreLabel;
    public UILabel LongestRunLabel;
    public UILabel MostCoinsLabel;
    public UILabel TotalGamesLabel;
    public UILabel TotalDistanceLabel;
    public UILabel TotalCoinsLabel;
    public UILabel MultiplierLabel;
	
	private void OnEnable()
	{
		MenuManager_R.OnMenuSwap+=OnMenuSwapped;
		
		if (StatsMgr.Instance!=null)
		{
			RefreshUI();
		}
	}
	
	private void OnDisable()
	{
		MenuManager_R.OnMenuSwap-=OnMenuSwapped;
	}
	
	private void OnMenuSwapped(GameObject menu, bool isShowing)
	{
		if (menu==this.gameObject)
		{
			if (isShowing)
			{
				RefreshUI();
			}
			else
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
    private void RefreshUI()
    {
		CoinBalanceLabel.text = StatsMgr.Instance.coins_Wallet.ToString();
		HighestScoreLabel.text = StatsMgr.Instance.score_Session_AllTime.ToString();
		LongestRunLabel.text = Mathf.RoundToInt(StatsMgr.Instance.distanceTotal_Session_AllTime) + "M";
		
		MostCoinsLabel.text = StatsMgr.Instance.coins_Session_AllTime.ToString();
	
	    TotalGamesLabel.text = StatsMgr.Instance.games_AllTime.ToString();
	    TotalDistanceLabel.text = Mathf.RoundToInt(StatsMgr.Instance.distanceTotal_AllTime) + "M";
	    TotalCoinsLabel.text = StatsMgr.Instance.coins_AllTime.ToString();
		
		// The stored multiplier is doubled, except that 7, 8 and 9 map to 13, 14 and 15. The
		// result is clamped to 1..15, so 5 shows 10x, 8 shows 14x, 12 gives 24 and shows 15x, and
		// 0 shows 1x.
		int mult = StatsMgr.Instance.multiplier_AllTime * 2;
		if (StatsMgr.Instance.multiplier_AllTime > 6)
		{
			switch (StatsMgr.Instance.multiplier_AllTime)
			{
				case 7:
					mult = 13;
					break;
				case 8:
					mult = 14;
					break;
				case 9:
					mult = 15;
					break;
			}
		}
		MultiplierLabel.text = Mathf.Clamp(mult, 1, 15) + "x";
	}
}
