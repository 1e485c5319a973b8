using System;

/// <summary>
/// A free reward of the store as the server lists it under "bedavalar": oyunPara money for a
/// social follow, whose kind enumTip names a FreeOperation.
/// </summary>
[Serializable]
public class MarketBedava
{
	public string enumTip;
	public int oyunPara;

	public MarketBedava()
	{
	}

	public MarketBedava(string _enumTip, int _oyunPara)
	{
		enumTip = _enumTip;
		oyunPara = _oyunPara;
	}
}
