using UnityEngine;

/// <summary>
/// update the coin wallet status ui label
/// </summary>
public class UILabelCoinsWallet : MonoBehaviour
{
    //  the ui label that displays the coin wallet
    public UILabel labelCoinWallet;

    private void Awake()
    {
        // Falls back to a UILabel on the same object when none was assigned.
        if(!labelCoinWallet)
        {
            labelCoinWallet= GetComponent<UILabel>();
        }
    }

    private void OnEnable()
    {
        // Subscribes before refreshing. When StatsMgr does not exist yet, the label keeps its old
        // text until the next save event.
        StatsMgr.OnSavedStats += OnSavedStats;

        if(StatsMgr.Instance != null)
        {
            RefreshCoinWallet();
        }
    }

    private void OnDisable()
    {
        StatsMgr.OnSavedStats -= OnSavedStats;
    }

    // refresh
    private void OnSavedStats()
    {
        RefreshCoinWallet();
    }

    private void RefreshCoinWallet()
    {
        labelCoinWallet.text = StatsMgr.Instance.coins_Wallet.ToString();
    }
}
