/*
 * Fills one store row from the MarketUrun held by its parent list node. It sets the store price
 * text, an optional discount label, a coin icon chosen by the row's index, and the game-money
 * amount. Rows with no product, no product id or no store price hide themselves and ask the parent
 * list to reflow.
 */
using UnityEngine;

namespace Driveline
{
    public class StoreProductNode : MonoBehaviour
    {
        [SerializeField]UILabel gameMoney;
        [SerializeField]UILabel storePrice;
        [SerializeField]UISprite moneyIcon;
        [SerializeField]GameObject discountObj;

        void OnEnable()
        {
            CreatedListNode mainNode = GetComponentInParent<CreatedListNode>();
            MarketUrun urun = mainNode.GetObject() as MarketUrun;
            int index = mainNode.GetObjIndex();

            if (urun == null)
            {
                gameObject.SetActive(false);
                GetComponentInParent<CreateNodeList>().Reposition();
                return;
            }

            if(string.IsNullOrEmpty(urun.urunId) || string.IsNullOrEmpty(urun.marketFiyat))
            {
                gameObject.SetActive(false);
                GetComponentInParent<CreateNodeList>().Reposition();
                return;
            }

            storePrice.text = urun.marketFiyat;

            // The discount label appears only for a positive percentage and reads "%" followed by
            // the value.
            discountObj.SetActive((urun.iskontoYuzdesi > 0));
            if (discountObj.activeSelf)
            {
                discountObj.GetComponent<UILabel>().text = "%" + Custom.ToString(urun.iskontoYuzdesi);
            }

            if (moneyIcon != null)
            {
                // The icon follows the row position: index 0 uses Coin1 and index 2 uses Coin3. If
                // no atlas holds that sprite, the icon keeps its current look.
                string iconName = "Coin" + (index + 1);
                UIAtlas atlas = GameManager.Instance.FindAtlasOfSprite(iconName);
                if (atlas != null)
                {
                    moneyIcon.atlas = atlas;
                    moneyIcon.spriteName = iconName;
                }
            }

            // If several money entries exist the last one wins; with none, the label keeps its
            // previous text.
            foreach (MarketVarlik mv in urun.varliklar)
            {
                if (mv.enumTip == PriceType.Money)
                {
                    gameMoney.text = Custom.ToCurrency(mv.oyunPara);
                }
            }
        }
    }
}
