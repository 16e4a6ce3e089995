/*
 * Shop entry for upgrading one power-up type through levels 0 to 3. PullStatValue reads the level
 * and description array for powerupType from StatsMgr, lights one indicator per owned level, and
 * shows the next price. It also caches that price and whether the wallet covers it. It runs on
 * enable when StatsMgr exists, on Start and on every OnSavedStats event. OnClick refreshes the
 * same cache, then either warns about funds or raises the level, deducts the cached price, saves
 * stats, rechecks rank missions and logs the purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerUpLevel : MonoBehaviour
  {
  /// <summary>
  /// Price of the next step: level 0 to 1 costs 3000, 1 to 2 costs 10000, and 2 to 3 costs 50000.
  /// </summary>
  private const int LEVEL_ONE_UPGRADE_PRICE   = 3000;
  private const int LEVEL_TWO_UPGRADE_PRICE   = 10000;
  private const int LEVEL_THREE_UPGRADE_PRICE = 50000;

  public CollectableType powerupType;

  public UISprite levelOneIndicator;
  public UISprite levelTwoIndicator;
  public UISprite levelThreeIndicator;

  public UILabel priceLabel;
  public UILabel descriptionLabel;

  public int price;

  /// <summary>
  /// Set only by PullStatValue; OnClick charges this value, so it must be refreshed before
  /// charging.
  /// </summary>
  private int upgradePrice;
  private bool hasSufficientFunds;


  void OnEnable()
    {
    // The subscription is removed in OnDisable, so only enabled entries react to saved stats.
    StatsMgr.OnSavedStats += OnSavedStats;

    if (StatsMgr.Instance != null)
      PullStatValue();
    }

  void OnDisable()
    {
    StatsMgr.OnSavedStats -= OnSavedStats;
    }

  void Start()
    {
    PullStatValue();
    }

  void OnSavedStats()
    {
       PullStatValue();
    }

  void OnClick()
    {
    // Refreshing first makes the price and funds check match the current wallet and level.
    // Example: at level 1 with 9000 coins, upgradePrice becomes 10000 and hasSufficientFunds
    // false, so the dialog asks for 10000 coins and nothing is bought.
    PullStatValue();

    if (hasSufficientFunds == false)
      {
      NativeDialogs.Instance.ShowMessageBox( "Insufficient Funds", "You must have at least "+ upgradePrice +" coins to purchase this power-up", new [] { "OK" }, ( b ) => {} );
      return;
      }


    // Each case raises only the level field that matches powerupType.
    switch (powerupType)
      {
      case CollectableType.SpeedBoostSmall:
        // Levels run 0 to 3. At 3 nothing is bought, and the price charged below is 0.
        if (StatsMgr.Instance.powerupLevel_BoostSpeed < 3)
          StatsMgr.Instance.powerupLevel_BoostSpeed++;
        else
          Debug.Log("CollectableType.SpeedBoostSmall is maxed out!");
        break;

      case CollectableType.SpeedBoostLarge:
        if (StatsMgr.Instance.powerupLevel_BoostSpeedMega < 3)
          StatsMgr.Instance.powerupLevel_BoostSpeedMega++;
        else
          Debug.Log("CollectableType.SpeedBoostLarge is maxed out!");
        break;

      case CollectableType.Invincible:
        if (StatsMgr.Instance.powerupLevel_Invincibility < 3)
          StatsMgr.Instance.powerupLevel_Invincibility++;
        else
          Debug.Log("CollectableType.Invincible is maxed out!");
        break;

      case CollectableType.CoinMagnet:
        if (StatsMgr.Instance.powerupLevel_MagnetCoin < 3)
          StatsMgr.Instance.powerupLevel_MagnetCoin++;
        else
          Debug.Log("CollectableType.CoinMagnet is maxed out!");
        break;

      case CollectableType.MultiplierBoost:
        if (StatsMgr.Instance.powerupLevel_Multiplier < 3)
          StatsMgr.Instance.powerupLevel_Multiplier++;
        else
          Debug.Log("CollectableType.MultiplierBoost is maxed out!");
        break;


      default:
        break;
      }

    // Remove the amount of money the power-up cost from the total wallet amount
    StatsMgr.Instance.coins_Wallet -= upgradePrice;

    // Save Progress
    StatsMgr.Instance.UpdateStats_AllTime();

    // Update Achievements
    MissionMgr.Instance.ValidateCurrentRankMissionsAgainstStats();

    // Send Flurry
    Dictionary<string, string> info = new Dictionary<string, string>();
    info.Add("type", powerupType.ToString());
    FlurryBinding.logEventWithParameters("PowerupPurchased", info, false);
    }

  void PullStatValue()
    {
    int level = 0;
    string[] descr = new string[0];


    switch (powerupType)
      {
      case CollectableType.SpeedBoostSmall:
        descr = StatsMgr.Instance.powerupLevelDescBoostSpeed;
        level = StatsMgr.Instance.powerupLevel_BoostSpeed;
        break;

      case CollectableType.SpeedBoostLarge:
        descr = StatsMgr.Instance.powerupLevelDescBoostSpeedMega;
        level = StatsMgr.Instance.powerupLevel_BoostSpeedMega;
        break;

      case CollectableType.Invincible:
        descr = StatsMgr.Instance.powerupLevelDescInvincibility;
        level = StatsMgr.Instance.powerupLevel_Invincibility;
        break;

      case CollectableType.CoinMagnet:
        descr = StatsMgr.Instance.powerupLevelDescMagnetCoin;
        level = StatsMgr.Instance.powerupLevel_MagnetCoin;
        break;

      case CollectableType.MultiplierBoost:
        descr = StatsMgr.Instance.powerupLevelDescMultiplier;
        level = StatsMgr.Instance.powerupLevel_Multiplier;
        break;


      default:
        break;
      }

    // Default price; level 3 ("FULL") sets it to 0 below.
    upgradePrice = LEVEL_ONE_UPGRADE_PRICE;

    // Indicators show owned levels: level N sets the first N indicators' alpha to 1 and the rest
    // to 0.
    if (level == 0)
      {
      levelOneIndicator.alpha         = 0;
      levelTwoIndicator.alpha         = 0;
      levelThreeIndicator.alpha       = 0;

      priceLabel.text       = LEVEL_ONE_UPGRADE_PRICE.ToString();
      upgradePrice          = LEVEL_ONE_UPGRADE_PRICE;

      descriptionLabel.text = descr[0];
      }

     // Level 0 skips this chain, and levels 1 to 3 take one branch each; any other level keeps the
     // level-one price and leaves the labels unchanged.
     if (level == 1)
      {
      levelOneIndicator.alpha         = 1f;
      levelTwoIndicator.alpha         = 0;
      levelThreeIndicator.alpha       = 0;

      priceLabel.text       = LEVEL_TWO_UPGRADE_PRICE.ToString();
      upgradePrice          = LEVEL_TWO_UPGRADE_PRICE;

      descriptionLabel.text = descr[1];
      }

    else if (level == 2)
      {
      levelOneIndicator.alpha         = 1;
      levelTwoIndicator.alpha         = 1;
      levelThreeIndicator.alpha       = 0;

      priceLabel.text       = LEVEL_THREE_UPGRADE_PRICE.ToString();
      upgradePrice          = LEVEL_THREE_UPGRADE_PRICE;

      descriptionLabel.text = descr[2];
      }

    else if (level == 3)
      {
      levelOneIndicator.alpha         = 1;
      levelTwoIndicator.alpha         = 1;
      levelThreeIndicator.alpha       = 1;

      priceLabel.text               = "FULL";
      upgradePrice                  = 0;

      // The top level reuses the third description, index 2.
      descriptionLabel.text         = descr[2];
      }


     // With a price of 0 at level 3, this is true for any wallet of 0 or more, so a click at full
     // level passes the funds check.
     hasSufficientFunds               = StatsMgr.Instance.coins_Wallet >= upgradePrice;
    }
  }
