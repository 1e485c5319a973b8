/*
 * Purchase button inside a store list node. On enable it registers with the enclosing
 * StoreUIManager and reads the product bound to the enclosing CreatedListNode. It hides itself
 * when there is no product, or when the product lacks an id or a price. Otherwise it shows the
 * bundle, money or gold graphic for the product type, and a click forwards the stored id to
 * StoreUIManager.Purchase.
 */
namespace DrivelineCareer
{
    using UnityEngine;

    public class StoreProductButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject bundle;
        [SerializeField]
        private GameObject money;
        [SerializeField]
        private GameObject gold;

        private StoreUIManager storeUI;
        private string productId;

        private void OnEnable()
        {
            storeUI = GetComponentInParent<StoreUIManager>();
            // Added on each enable and removed in OnDisable, so the manager lists each shown button once.
            storeUI.AddButton(GetComponent<UIButton>() );
            CreatedListNode createdNode = GetComponentInParent<CreatedListNode>();
            MarketUrun u = createdNode.GetObject() as MarketUrun;
            
			if(u == null)
            {
                gameObject.SetActive(false);
                return;
            }

			if (string.IsNullOrEmpty(u.urunId) || string.IsNullOrEmpty(u.marketFiyat))
			{
				gameObject.SetActive(false);
				// After hiding, the owning list is asked to reposition its grid.
				GetComponentInParent<CreateNodeList>().Reposition();
				return;
			}

			productId = u.urunId;
            bundle.SetActive(u.enumTip == UrunTipi.Bundle);
            money.SetActive(u.enumTip == UrunTipi.Money);
            gold.SetActive(u.enumTip == UrunTipi.Gold);
        }

        private void OnDisable()
        {
            storeUI.RemoveButton(GetComponent<UIButton>());
        }

        private void OnClick()
        {
            storeUI.Purchase(productId);
        }
    }
}
