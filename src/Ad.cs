/*
 * Plain serializable records for promoting other games: NewGameAd and YeniOyun each hold a name or
 * title, a link, a banner texture and an integer prize.
 */
using UnityEngine;

[System.Serializable]
public class NewGameAd
{
	public string title;
	public string url;
	public Texture2D image;
	public int prize;
}

[System.Serializable]
public class YeniOyun
{
	public string isim;
	public string resimYolu;
	public string oyunUrl;
	public int oyunPara;
	public Texture2D banner;

	public YeniOyun() { }

	public YeniOyun(string m_isim , string m_resimYolu, string m_oyunUrl, int m_oyunPara, Texture2D m_banner)
	{
		isim = m_isim;
		resimYolu = m_resimYolu;
		oyunUrl = m_oyunUrl;
		oyunPara = m_oyunPara;
		banner = m_banner;
	}
}
