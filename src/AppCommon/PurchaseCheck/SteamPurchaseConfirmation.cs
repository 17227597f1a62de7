using UnityEngine;
using Steamworks;

namespace Seldalia.AppCommon.PurchaseCheck
{
    /// <summary>
    /// Steamで購入済みかを確認する
    /// </summary>
    public class SteamPurchaseConfirmation : MonoBehaviour
    {
        /// <summary>購入が確認できたか</summary>
        public bool IsPurchaseConfirmed { get; private set; }

        /// <summary>
        /// Confirmed only when the Steam API starts and the app is owned; ownership is not asked
        /// when the API fails to start.
        /// </summary>
        public void PurchaseConfirmation()
        {
            bool isInitialized = SteamAPI.Init();
            IsPurchaseConfirmed = isInitialized && SteamApps.BIsSubscribed();

            if (IsPurchaseConfirmed)
            {
                Debug.Log("Steamでの購入を確認しました。");
            }
            else
            {
                Debug.LogErrorFormat("Steamでの購入を確認できませんでした。SteamAPI.Init：{0}", isInitialized);
            }
        }
    }
}
