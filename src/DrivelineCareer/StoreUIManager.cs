/*
 * Drives a store screen while enabled, listening for purchase results and store refreshes. When
 * products are missing on enable or on regaining focus, it requests them, shows a loading
 * indicator and schedules CheckExists 4 seconds later. If products are still missing then,
 * CheckExists shows a no-connection message. A successful refresh hides the top message and
 * loading indicator, fully rebuilds every sibling CreateNodeList and resets the scroll view; a
 * failed one shows the no-connection message. Purchase forwards a product id to StoreManager under
 * a loading indicator, and OnPurchaseFinished reports Failed, Cancelled and Queued outcomes.
 */
namespace DrivelineCareer
{
    using System.Collections.Generic;
    using UnityEngine;

    public class StoreUIManager : MonoBehaviour
    {
        private CreateNodeList[] creators;
        private ResetScrollView scrollView;
        private UIGrid grid;
        /// <summary>
        /// Product buttons add and remove themselves here through AddButton and RemoveButton.
        /// </summary>
        private List<UIButton> buttons = new List<UIButton>();

        private void Awake()
        {
            creators = GetComponents<CreateNodeList>();
            scrollView = GetComponentInParent<ResetScrollView>();
            grid = GetComponentInChildren<UIGrid>();
        }

        private void OnEnable()
        {
            Delegates.OnPurchaseFinished += OnPurchaseFinished;
			Delegates.OnStoreRefreshed += OnStoreRefreshed;

            // Drops a timeout left by an earlier showing, so it does not fire now.
            CancelInvoke("CheckExists");

			if (StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
			{
				StoreManager.Instance.GetProducts();

				if (Delegates.OnSomethingLoading != null)
				{
					Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 1f, true, 5f);
					Invoke("CheckExists", 4f);
				}
			}
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Once the game is ready, regaining focus while products are missing repeats the
            // request and the 4-second timeout.
            if(!GameManager.Instance.isReady)
                return;

            if(hasFocus) 
			{  
				if(StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
				{
					StoreManager.Instance.GetProducts();

					if (Delegates.OnSomethingLoading != null)
					{
						Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 1f, true, 5f);
						Invoke("CheckExists", 4f);
					}
				}
			}  
		}

		/// <summary>
		/// The timeout only shows a message, and only when products are still missing; it neither
		/// goes back nor builds lists.
		/// </summary>
		private void CheckExists()
		{
			if (StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
			{
				TopMsgUI.Instance.Message(TopMsgType.Error, "no_connection_title", "no_connection_msg", string.Empty, true);
			}
		}		

        private void OnDisable()
		{
			Delegates.OnPurchaseFinished -= OnPurchaseFinished;
			Delegates.OnStoreRefreshed -= OnStoreRefreshed;
			// OnEnable asks again and schedules a new timeout while products are still missing.
			CancelInvoke("CheckExists");

			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);
		}

		/// <summary>
		/// A Succeed state, or any state not listed, only hides the loading indicator.
		/// </summary>
		private void OnPurchaseFinished(PurchaseState state)
		{
			SetInteractible(true);
			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);

			if (state == PurchaseState.Failed)
			{
				TopMsgUI.Instance.Message(TopMsgType.Error, "operation_failed", "iab_purchase_failed", string.Empty, true);
			}
			else if (state == PurchaseState.Cancelled)
			{
				TopMsgUI.Instance.Message(TopMsgType.Error, "operation_cancelled", "iab_purchase_cancelled", string.Empty,	true);
			}
			else if (state == PurchaseState.Queued)
			{
				TopMsgUI.Instance.Message(TopMsgType.Error, "operation_failed", "iab_queued", string.Empty, true);
			}
		}

		public void AddButton(UIButton button)
		{
			buttons.Add(button);
		}

		public void RemoveButton(UIButton button)
		{
			buttons.Remove(button);
		}

		private void SetInteractible(bool isInteractible)
		{
			isInteractible = true;
			foreach (UIButton b in buttons)
			{
				b.isEnabled = isInteractible;
			}
		}

		public void Purchase(string productId)
		{
			TopMsgUI.Instance.Hide();
			TopMsgUI.Instance.Hide();
			SetInteractible(false);
			StoreManager.Instance.PurchaseProduct(productId);
			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 0.95f, false, 5f);
		}

		private void OnStoreRefreshed(bool success)
		{
			TopMsgUI.Instance.Hide();
			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);

            if (success)
            {
                if (creators == null)
                    creators = GetComponents<CreateNodeList>();

                if (creators != null)
                {
                    foreach (CreateNodeList c in creators)
                    {
                        // CreateNodes without arguments clears each list and rebuilds it from the
                        // current data.
                        c.CreateNodes();
                    }
                }

                if (scrollView == null)
                    scrollView = GetComponentInParent<ResetScrollView>();

				if (scrollView != null)
					scrollView.Reset();
            }
			else
			{
				TopMsgUI.Instance.Message(TopMsgType.Error, "no_connection_title", "no_connection_msg", string.Empty, true);
			}
		}
    }
}
