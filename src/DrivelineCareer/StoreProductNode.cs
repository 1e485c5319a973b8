/*
 * Fills a store list entry from the product bound to its CreatedListNode: name, store price, a
 * discount badge, product images picked by list position, and the money and gold amounts the
 * product grants. An entry with no product hides itself.
 */
namespace DrivelineCareer
{
    using UnityEngine;

    public class StoreProductNode : MonoBehaviour
    {
        [SerializeField]
        private UILabel title;
        [SerializeField]
        private UILabel storePrice;
        [SerializeField]
        private UISprite moneyProductImg;
        [SerializeField]
        private UISprite goldProductImg;
        [SerializeField]
        private GameObject moneyObj;
        [SerializeField]
        private GameObject goldObj;
        [SerializeField]
        private GameObject discountObj;

        private void OnEnable()
        {
            CreatedListNode createdNode = GetComponentInParent<CreatedListNode>();
            MarketUrun u = createdNode.GetObject() as MarketUrun;
            int objInd = createdNode.GetObjIndex();
            
			if(u == null)
            {
                gameObject.SetActive(false);
                return;
            }

            title.text = u.isim;
            storePrice.text = u.marketFiyat;
            // The badge appears only for a discount above zero, and its label reads "%" followed
            // by the value.
            discountObj.SetActive((u.iskontoYuzdesi>0));

			if (discountObj.activeSelf)
				discountObj.GetComponentInChildren<UILabel>().text = "%" + Custom.ToString(u.iskontoYuzdesi, false, false);

            // Both amount objects start hidden, so only the kinds found among the product's
            // entries below are shown.
            if(moneyObj != null)
                moneyObj.SetActive(false);

            if(goldObj != null)
                goldObj.SetActive(false);

			if (moneyProductImg != null)
			{
				// The sprite name comes from the node's list index, e.g. index 2 gives "Money2".
				// The image keeps its current sprite when no atlas contains that name.
				string name = "Money" + objInd;
				UIAtlas atlas = GameManager.Instance.FindAtlasOfSprite(name);
				if (atlas != null)
				{
					moneyProductImg.atlas = atlas;
					moneyProductImg.spriteName = name;
				}
			}

			if (goldProductImg != null)
			{
				string name = "Gold" + objInd;
				UIAtlas atlas = GameManager.Instance.FindAtlasOfSprite(name);
				if (atlas != null)
				{
					goldProductImg.atlas = atlas;
					goldProductImg.spriteName = name;
				}
			}

            // Each entry of a matching PriceType shows its amount. When several entries share a
            // type, the last one's amount stays in the label.
            for(int i = 0; i < u.varliklar.Count; ++i) 
            {
                if(u.varliklar[i].enumTip == PriceType.Money)
                    if(moneyObj != null) 
                    {
                        moneyObj.SetActive(true);
                        moneyObj.GetComponentInChildren<UILabel>().text = Custom.ToCurrency(u.varliklar[i].oyunPara);
                    }

                if(u.varliklar[i].enumTip == PriceType.Gold)
                    if(goldObj != null) 
                    {
                        goldObj.SetActive(true);
						goldObj.GetComponentInChildren<UILabel>().text = Custom.ToCurrency(u.varliklar[i].oyunPara);
                    }
            }
        }
    }
}
