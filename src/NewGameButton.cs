/*
 * Promotes another game. A click removes the ad from StoreManager, opens its decoded URL, and
 * credits its game money two seconds later through a coroutine owned by StoreManager. An ad with
 * an empty URL is only removed, with no link and no reward.
 */
using UnityEngine;
using System.Collections;

public class NewGameButton : MonoBehaviour
{
    bool prized;
    YeniOyun ad = new YeniOyun();

    public void Set(YeniOyun _ad)
    {
        ad = _ad;
    }

    void OnClick()
    {
        if (ad != null && string.IsNullOrEmpty(ad.oyunUrl))
        {
            StoreManager.Instance.RemoveNewGameAd(ad);
            return;
        }

        StoreManager.Instance.RemoveNewGameAd(ad);
        Application.OpenURL(Custom.UrlDecode(ad.oyunUrl));
        StoreManager.Instance.StartCoroutine(GivePrize());
    }

    IEnumerator GivePrize()
    {
        // prized stops repeated clicks from paying more than once.
        if (prized)
        {
            yield break;
        }

        prized = true;
        yield return Yielders.Get(2f);

        GameManager.Instance.UpdateMoney(ad.oyunPara, PriceType.Money, Operation.Add);
    }
}
