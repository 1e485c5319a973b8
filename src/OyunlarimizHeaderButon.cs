/*
 * Sets the button's texture from a VOOyun and forwards events to Oyunlarimiz.Instance. Enabling
 * calls OtomatikGoster and a click calls ListeyiGoster, with any exception from either call
 * swallowed.
 */
using UnityEngine;

public class OyunlarimizHeaderButon : MonoBehaviour {

	[SerializeField] private UITexture butonTexture;
	private VOOyun oyun;

	void OnEnable(){
		OtomatikGoster();
	}
	
	public void Ayarla(VOOyun bizimOyun){
		oyun = bizimOyun;
		
		// The texture is replaced only when market_url is non-empty and an icon exists. Otherwise
		// the current texture stays.
		if(string.IsNullOrEmpty(bizimOyun.market_url) || bizimOyun.icon == null){
			
		} else {
			
			butonTexture.mainTexture = bizimOyun.icon;
		}
	}

	void OtomatikGoster(){
		try{
			Oyunlarimiz.Instance.OtomatikGoster();
		} catch{
			
		}
	}
	
	void OnClick(){
		try{
			Oyunlarimiz.Instance.ListeyiGoster();
		} catch{
			
		}
	}
}
