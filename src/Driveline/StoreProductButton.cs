/*
 * Buy button inside a store list row. On enable it registers with the parent StoreUIManager and
 * reads the row's MarketUrun. It hides itself when the product is missing or has no id or store
 * price; otherwise it keeps the id that a click passes to StoreUIManager.Purchase.
 */
using UnityEngine;

namespace Driveline
{
    public class StoreProductButton : MonoBehaviour
    {        
		[SerializeField]GameObject money;
		[SerializeField]GameObject free;
        StoreUIManager storeUI;
        string productId;

        void OnEnable()
        {
            // Registration runs before the checks; deactivating the object below fires OnDisable,
            // which removes the button again.
            storeUI = GetComponentInParent<StoreUIManager>();
            storeUI.AddButton(GetComponent<UIButton>());

            CreatedListNode mainNode = GetComponentInParent<CreatedListNode>();
            MarketUrun urun = mainNode.GetObject() as MarketUrun;

            if (urun == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (string.IsNullOrEmpty(urun.urunId) || string.IsNullOrEmpty(urun.marketFiyat))
            {
                gameObject.SetActive(false);
                // Reflows the parent list after the button is hidden.
                GetComponentInParent<CreateNodeList>().Reposition();
                return;
            }

            productId = urun.urunId;
        }

        void OnDisable()
        {
            storeUI.RemoveButton(GetComponent<UIButton>());
        }

		void OnClick()
		{
            TopMsgUI.Instance.Hide();
            storeUI.Purchase(productId);
		}
    }
}
