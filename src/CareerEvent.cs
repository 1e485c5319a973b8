using System;
using TypeReferences;

[System.Serializable]
public class CareerEvent
{
	public string id; //career event benzersiz id'si
	public string seasonId; //tanimlanid sezon id'sini ayni zamanda bu ozelligin sezon tarafindan secilebilmesi icin her career evente sezon tarafindan verilen id.
	public string menuSprite;

	public Mission[] missions; //bu event icinde yapilacak olan mision tipi ve kac skor alinilmasi gerektigini hedefliyor.

	public LevelValues levelValues = new LevelValues(); //bu eventte olabilecek levevl degerleri.

	public int vehicleLevel = 1; //eventte ki arac level miktarini verir.

	public string[] localizeTitles = new string[0];


	public CareerEvent()
	{

	}

	/// <summary>
	/// Picks the title at the index of the current language in Localization.knownLanguages.
	/// localizeTitles must have one entry per known language, in the same order. An unknown
	/// language gives index -1, and that throws.
	/// </summary>
	public string GetLocalization()
	{
		int index = Array.IndexOf(Localization.knownLanguages, Localization.language);
		return localizeTitles[index];
	}
}

[System.Serializable]
public class Season
{
	public string id;
	public CareerEvent[] careerEvents;
	public UIAtlas menuAtlas;
	public string menuSpriteName;
	public string[] localizeTitles = new string[0];

	public Season()
	{

	}

	/// <summary>
	/// Same lookup as CareerEvent.GetLocalization, so localizeTitles needs the same per-language
	/// order.
	/// </summary>
	public string GetLocalization()
	{
		int index = Array.IndexOf(Localization.knownLanguages, Localization.language);
		return localizeTitles[index];
	}
}
