/*
 * Redeems a typed coupon code for a fixed coin bonus, limited to a number of codes per calendar
 * day tracked in PlayerPrefs. OnClick checks only the code's length, applies the daily limit,
 * awards coins, logs a CouponRedeemed event to Flurry and then sends the code to the status URL in
 * a coroutine. The server reply is only written to the log, and the coins are granted before the
 * request is made.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RedeemCouponAction : MonoBehaviour
{

	public UIInput	CouponInput;
	
	private int COIN_BONUS=2000;
    private int MAX_CODES_PER_DAY=3;
    private string KEY_LAST_REDEEMED="coupon_lastRedeemed";
    private string KEY_REDEEMED_TOTAL="coupon_totalToday";
    public string STATUS_URL="https://promo-codes.example/API/ValidatePromoCode";
    private string DEV_ID="YOUR_DEV_ID";
    private string API_KEY="YOUR_API_KEY";
	
	
    private void OnClick()
    {
        string FlurryResponse = string.Empty;
        string code = CouponInput.text;
        // Only lengths 9, 11 or 13 pass; the characters themselves are not checked here.
        if (code.Length != 9 && code.Length != 11 && code.Length != 13)
        {
            NativeDialogs.Instance.ShowMessageBox("Invalid Code", "Please enter a valid coupon code.", new string[] { "OK" }, delegate(string b) { });
            FlurryResponse = "invalidCode";
            Debug.Log("Coupon rejected: " + FlurryResponse);
            return;
        }

        string lastDateString = PlayerPrefs.GetString(KEY_LAST_REDEEMED);
        DateTime lastCouponDate;

        // With no stored date, the check below treats today as the last redemption day and reads
        // the stored count, which PlayerPrefs.GetInt returns as 0 when the key is missing.
        if (lastDateString != string.Empty)
        {
            lastCouponDate = DateTime.Parse(lastDateString);
        }
        else
        {
            lastCouponDate = DateTime.Today;
        }

        DateTime currDay = DateTime.Today;
        bool goodCode = false;

        if (currDay.Date.Equals(lastCouponDate.Date))
        {
            int redeemedToday = PlayerPrefs.GetInt(KEY_REDEEMED_TOTAL);

            // On the same day, with the limit of 3, a stored count of 2 still awards coins and
            // stores 3, and a count of 3 is refused.
            if (redeemedToday < MAX_CODES_PER_DAY)
            {
                goodCode = true;
                AwardCoins();
                PlayerPrefs.SetInt(KEY_REDEEMED_TOTAL, redeemedToday + 1);
                PlayerPrefs.SetString(KEY_LAST_REDEEMED, DateTime.Today.ToString());
            }
            else
            {
                NativeDialogs.Instance.ShowMessageBox("Code Limit Reached", "Only 3 codes per day may be redeemed.", new string[] { "OK" }, delegate(string b) { });
                FlurryResponse = "couponMaxReached";
                Debug.Log("Coupon rejected: " + FlurryResponse);
                return;
            }
        }
        else
        {
            // A new day resets the count to 1, which counts this redemption.
            PlayerPrefs.SetInt(KEY_REDEEMED_TOTAL, 1);
            PlayerPrefs.SetString(KEY_LAST_REDEEMED, DateTime.Today.ToString());
            goodCode = true;
            AwardCoins();
        }

        Dictionary<string, string> parms = new Dictionary<string, string>();
        parms.Add("couponUsed", code);
        parms.Add("couponAccepted", "true");
        if (!goodCode)
        {
            parms.Add("rejectReason", FlurryResponse);
        }
        FlurryBinding.logEventWithParameters("CouponRedeemed", parms, false);

        if (goodCode)
        {
            StartCoroutine(LogCodeToServer(code));
        }
    }

    private void AwardCoins()
    {
        Debug.Log("Awarding coins: " + COIN_BONUS);
        StatsMgr.Instance.coins_Wallet += COIN_BONUS;
        StatsMgr.Instance.UpdateStats_AllTime();
        CouponInput.text = string.Empty;
        NativeDialogs.Instance.ShowMessageBox("Congratulations!", "You have earned " + COIN_BONUS + " coins. Thank you for shopping at PelbevikExpress!", new string[] { "OK" }, delegate(string b) { });
    }

    private IEnumerator LogCodeToServer(string couponCode)
    {
        string apiParam = "?APIKey=" + API_KEY;
        string codeParam = "&code=" + couponCode;
        // Random.Range with int arguments excludes the upper bound, so the nonce is 0..123455; the
        // hash covers DEV_ID, API_KEY and that nonce, but not the code.
        string randString = UnityEngine.Random.Range(0, 123456).ToString();
        string randParam = "&Rand=" + randString;
        string preHashString = DEV_ID + API_KEY + randString;
        string hashString = Globals.Md5Sum(preHashString);
        string hashParam = "&Hash=" + hashString;
        string statusURL = STATUS_URL + apiParam + codeParam + randParam + hashParam;
        // The logged URL leaves out the API key and hash parameters.
        Debug.Log("statusURL: " + STATUS_URL + codeParam + randParam);

        WWW www = new WWW(statusURL);

        yield return www;

        string statusResponse = www.text;
        Debug.Log("statusResponse: " + statusResponse);
    }
}
