using System;
using System.Collections.Generic;

/// <summary>
/// A store product as the server lists it under "urunler". The field names are the server's JSON
/// keys: urunId the store product id, isim the title, marketFiyat the price text (both replaced by
/// the store's localized values), iskontoYuzdesi the discount percent, varliklar what it gives and
/// tip the name of its UrunTipi, parsed into enumTip.
/// </summary>
[Serializable]
public class MarketUrun
{
	public string urunId;
	public string isim;
	public string marketFiyat;
	public int iskontoYuzdesi;
	public string tip;
	public UrunTipi enumTip;
	public List<MarketVarlik> varliklar = new List<MarketVarlik>();

	public MarketUrun()
	{
	}

	public MarketUrun(UrunTipi _enumTip, string _isim, string _marketFiyat, string _urunId)
	{
		enumTip = _enumTip;
		tip = _enumTip.ToString();
		isim = _isim;
		marketFiyat = _marketFiyat;
		urunId = _urunId;
	}
}
