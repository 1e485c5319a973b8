/*
 * Drives a store screen. While enabled, it listens for purchase results and store refreshes, and
 * keeps the sibling CreateNodeList components and the free-product nodes in step with
 * StoreManager's data. If products are missing on enable or on regaining focus, it requests them,
 * shows a loading indicator and schedules CheckExists as a 6-second timeout. A refresh event
 * cancels that timeout, builds or rebinds the lists, shows free products and resets the scroll
 * view. A failed refresh, or a timeout with no products, calls MenuManager's GoBack and shows a
 * no-connection message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrivelineCareer;

namespace Driveline
{
	public class StoreUIManager : MonoBehaviour 
	{
		private CreateNodeList[] creators;
		private ResetScrollView scrollView;
		private UIGrid grid;

		[SerializeField]
		private FreeProductNode[] freeProducts = new FreeProductNode[4];

		/// <summary>
		/// UI buttons registered by product buttons through AddButton and RemoveButton.
		/// </summary>
		private List<UIButton> buttons = new List<UIButton>();
		/// <summary>
		/// Filled by DisableFreeProducts. Awake leaves it empty, so EnableFreeProducts finds
		/// nothing until that has run.
		/// </summary>
		private Dictionary<FreeOperation, FreeProductNode> freeProductsDictionary = new Dictionary<FreeOperation, FreeProductNode>();

		private void Awake()
		{
			creators = GetComponents<CreateNodeList>();
			scrollView = GetComponentInParent<ResetScrollView>();
			grid = GetComponentInChildren<UIGrid>();
			freeProductsDictionary = new Dictionary<FreeOperation, FreeProductNode>();
		}

		private void OnEnable()
		{
			Delegates.OnPurchaseFinished += OnPurchaseFinished;
			Delegates.OnStoreRefreshed += OnStoreRefreshed;

			// Drops a timeout left by an earlier enable or focus change, so it does not fire
			// during this showing.
			CancelInvoke("CheckExists");
			// Hides every free-product node and rebuilds the type lookup before any of them can be
			// shown again.
			DisableFreeProducts();

			if (StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
			{
				StoreManager.Instance.GetProducts();

				if (Delegates.OnSomethingLoading != null)
				{
					Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 1f, true, 4f);
					Invoke("CheckExists", 6f);
				}
			}
			else
			{
				// Products are already loaded: the existing list nodes are rebound to the current
				// data instead of being rebuilt.
				if (creators == null)
					creators = GetComponents<CreateNodeList>();

				if (creators != null)
				{
					foreach (CreateNodeList c in creators)
					{
						c.Refresh();
					}
				}

				EnableFreeProducts();
			}
		}
#region HANDLE APPLICATION FOCUS
		private void OnApplicationFocus(bool hasFocus)
		{
			// Ignored while the component is disabled or the game is not ready. On regaining focus
			// with no products loaded, the request and timeout from OnEnable are repeated.
			if(!enabled || !GameManager.Instance.isReady)//enabled degiskeni direkt MonoBehavior`dan geliyor
                return;

			if(hasFocus) 
			{  
				if(StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
				{
					StoreManager.Instance.GetProducts();

					if (Delegates.OnSomethingLoading != null)
					{
						Delegates.OnSomethingLoading(true, "Please wait", string.Empty, 1f, true, 5f);
						Invoke("CheckExists", 6f);
					}
				}
			}  
		}
		/// <summary>
		/// Runs when the timeout expires. Still no products means going back with a no-connection
		/// message; otherwise the loaded products are handled as a successful refresh. The name
		/// must match the strings passed to Invoke and CancelInvoke.
		/// </summary>
		private void CheckExists()
		{
			if (StoreManager.Instance.products == null || StoreManager.Instance.products.Count == 0)
			{
				Debug.Log("Ürün yok");
				MenuManager.Instance.GoBack(true);
				TopMsgUI.Instance.Message(TopMsgType.Error, "no_connection_title", "no_connection_msg", string.Empty, true);
			}
			else
			{
				OnStoreRefreshed(true);
			}
		}		 
#endregion

		private void OnDisable()
		{
			Delegates.OnPurchaseFinished -= OnPurchaseFinished;
			Delegates.OnStoreRefreshed -= OnStoreRefreshed;
			// OnEnable asks again and schedules a new timeout while products are still missing.
			CancelInvoke("CheckExists");

			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);
		}

		/// <summary>
		/// Every outcome hides the loading indicator. Failed, Cancelled and Queued show an error
		/// message, Succeed shows an info message, and any other state shows none.
		/// </summary>
		private void OnPurchaseFinished(PurchaseState state)
		{
			SetInteractible(true);
			Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);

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
			else if (state == PurchaseState.Succeed)
			{
				TopMsgUI.Instance.Message(TopMsgType.Info, "operation_succeed", "iab_purchase_succeed", string.Empty, true);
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
			SetInteractible(false);
			Delegates.OnSomethingLoading(true, "Connecting to store", string.Empty, 0.95f, true, 8f);
			StoreManager.Instance.PurchaseProduct(productId);
		}

		/// <summary>
		/// Cancels the pending timeout first, so CheckExists cannot report a failure after a
		/// successful refresh. CreateNodes(true) builds lists that have no nodes and only rebinds
		/// those that do.
		/// </summary>
		private void OnStoreRefreshed(bool success)
		{
			CancelInvoke("CheckExists");
			if (Delegates.OnSomethingLoading != null) Delegates.OnSomethingLoading(false, string.Empty, string.Empty, 1f, true, 5f);

			if (success)
			{
				if (creators == null)
					creators = GetComponents<CreateNodeList>();

				if (creators != null)
				{
					foreach (CreateNodeList c in creators)
					{
						c.CreateNodes(true);
					}
				}

				EnableFreeProducts();

				if (scrollView == null)
					scrollView = GetComponentInParent<ResetScrollView>();

				if (scrollView != null)
					scrollView.Reset();
			}
			else
			{
				MenuManager.Instance.GoBack(true);
				TopMsgUI.Instance.Message(TopMsgType.Error, "no_connection_title", "no_connection_msg", string.Empty, true);
			}
		}

		#region FREE PRODUCTS

		/// <summary>
		/// Keeps the first node for each type; a later node with a duplicate type is hidden and
		/// never shown.
		/// </summary>
		private void DisableFreeProducts()
		{
			freeProductsDictionary = new Dictionary<FreeOperation, FreeProductNode>();

			for (int i=0; i < freeProducts.Length; i++)
			{
				freeProducts[i].gameObject.SetActive(false);

				if (!freeProductsDictionary.ContainsKey(freeProducts[i].type))
					freeProductsDictionary.Add(freeProducts[i].type, freeProducts[i]);
			}
		}

		/// <summary>
		/// Shows the matching node for each free product the game allows, after parsing the
		/// product's enumTip text into a FreeOperation. Enum.Parse throws when the text names no
		/// member, and products whose type has no node are skipped.
		/// </summary>
		private void EnableFreeProducts()
		{
			if (StoreManager.Instance.freeProducts == null) return;

			for (int i = 0; i < StoreManager.Instance.freeProducts.Count; i++)
			{
				if (!GameManager.Instance.CanUseFreeProduct(StoreManager.Instance.freeProducts[i])) continue;

				MarketBedava e = StoreManager.Instance.freeProducts[i];
				FreeOperation fo = (FreeOperation)System.Enum.Parse(typeof(FreeOperation), e.enumTip);

				if (freeProductsDictionary.ContainsKey(fo))
				{
					freeProductsDictionary[fo].Set(StoreManager.Instance.freeProducts[i]);
					freeProductsDictionary[fo].gameObject.SetActive(true);
				}
			}

			if (grid != null)
				grid.repositionNow = true;
		}

		/// <summary>
		/// Hiding first resets every node, so products no longer allowed are not left visible.
		/// </summary>
		public void RefreshFreeProducts()
		{
			DisableFreeProducts();
			EnableFreeProducts();
		}

		#endregion
	}
}
