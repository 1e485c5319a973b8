/*
 * Shows one free-reward offer and pays it out when tapped. Set stores the offer and prints its
 * game-money amount. OnButtonClick opens the social page that matches the node's type, asks
 * StoreManager to drop the offer, then runs GivePrize as a coroutine on StoreManager. GivePrize
 * waits one second, credits the money once, and asks the parent store UI to rebuild its free
 * products.
 */
using UnityEngine;
using System.Collections;

namespace Driveline
{
    public class FreeProductNode : MonoBehaviour
    {
        public FreeOperation type;
        [SerializeField]UILabel prize;
        /// <summary>
        /// Set when payout starts so a second click on the same node pays nothing.
        /// </summary>
        bool prized;

        StoreUIManager m_storeUI;
        /// <summary>
        /// Finds the ancestor StoreUIManager on first use and caches it; it stays null when no
        /// ancestor has one, which GivePrize checks.
        /// </summary>
        StoreUIManager storeUI
        {
            get
            {
                if (m_storeUI == null)
                {
                    m_storeUI = GetComponentInParent<StoreUIManager>();
                }
                return m_storeUI;
            }
        }

        MarketBedava bedava = new MarketBedava();

        /// <summary>
        /// Replaces the default empty offer; the prize label must be assigned, because its text is
        /// written here.
        /// </summary>
        public void Set(MarketBedava _urun)
        {
            bedava = _urun;
            prize.text = Custom.ToCurrency(bedava.oyunPara);
        }

        public void OnButtonClick()
        {
            switch (type)
            {
                case FreeOperation.FBLike:
                    Application.OpenURL("https://www.facebook.com/examplegamepage");
                    break;
                case FreeOperation.FBOfficialLike:
                    Application.OpenURL("https://www.facebook.com/examplestudio");
                    break;
                case FreeOperation.TwitterFollow:
                    Application.OpenURL("https://twitter.com/examplestudio");
                    break;
                case FreeOperation.InstagramFollow:
                    Application.OpenURL("https://instagram.com/examplestudio");
                    break;
            }

            StoreManager.Instance.RemoveFreeProduct(bedava);
            // The coroutine is owned by StoreManager rather than this node, so the one-second wait
            // and payout still complete if this node is deactivated meanwhile.
            StoreManager.Instance.StartCoroutine(GivePrize());
        }

        IEnumerator GivePrize()
        {
            // A null offer or an already-started payout ends the coroutine without crediting
            // anything.
            if (bedava == null || prized)
            {
                yield break;
            }

            prized = true;
            yield return Yielders.Get(1f);

            GameManager.Instance.UpdateMoney(bedava.oyunPara, PriceType.Money, Operation.Add);

            if (storeUI)
            {
                storeUI.RefreshFreeProducts();
            }
        }
    }
}
