using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// "Our games": the studio's other games that the store list fetched from the server
/// (StoreManager.newGames, key "oyunlarimiz"). The header buttons show them one after another,
/// and a click on a header button opens the list of them.
/// </summary>
public class Oyunlarimiz : MonoBehaviour
{
	public static Oyunlarimiz Instance;

	/// <summary>
	/// The list window: its CreateNodeList (NewGame) builds one row per game each time it opens.
	/// </summary>
	[SerializeField]
	private GameObject listePaneli;

	/// <summary>
	/// Index of the game the header buttons show next.
	/// </summary>
	private int siradaki;

	void Awake()
	{
		// A second copy from a reloaded boot scene destroys itself so Instance stays the first one.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Puts the next game (in turn) on every header button and announces it. Only games whose
	/// icon has loaded and that have a store address are shown.
	/// </summary>
	public void OtomatikGoster()
	{
		List<VOOyun> oyunlar = GosterilecekOyunlar();
		if (oyunlar.Count == 0)
		{
			return;
		}

		siradaki = siradaki % oyunlar.Count;
		VOOyun oyun = oyunlar[siradaki];
		siradaki = (siradaki + 1) % oyunlar.Count;

		OyunlarimizHeaderButon[] butonlar = FindObjectsOfType<OyunlarimizHeaderButon>();
		foreach (OyunlarimizHeaderButon buton in butonlar)
		{
			buton.Ayarla(oyun);
		}

		if (Delegates.OyunlarimizButonGoster != null)
		{
			Delegates.OyunlarimizButonGoster(oyun);
		}
	}

	/// <summary>
	/// Opens the list window anew, so its rows are built from the games fetched last. With no
	/// game fetched there is nothing to list.
	/// </summary>
	public void ListeyiGoster()
	{
		if (StoreManager.Instance == null || StoreManager.Instance.newGames.Count == 0)
		{
			Custom.DebugLog("OYUNLARIMIZ: no game to list");
			return;
		}
		if (listePaneli == null)
		{
			Custom.DebugLog("OYUNLARIMIZ: no list window");
			return;
		}

		listePaneli.SetActive(false);
		listePaneli.SetActive(true);
	}

	private List<VOOyun> GosterilecekOyunlar()
	{
		List<VOOyun> oyunlar = new List<VOOyun>();
		if (StoreManager.Instance == null)
		{
			return oyunlar;
		}

		foreach (YeniOyun yeniOyun in StoreManager.Instance.newGames)
		{
			if (yeniOyun.banner == null || string.IsNullOrEmpty(yeniOyun.oyunUrl))
			{
				continue;
			}
			VOOyun oyun = new VOOyun();
			oyun.icon = yeniOyun.banner;
			oyun.market_url = Custom.UrlDecode(yeniOyun.oyunUrl);
			oyunlar.Add(oyun);
		}
		return oyunlar;
	}
}
