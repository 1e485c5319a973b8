using System;

/// <summary>
/// One reward of a store product: oyunPara of the currency named by tip (a PriceType name, parsed
/// into enumTip).
/// </summary>
[Serializable]
public class MarketVarlik
{
	public string tip;
	public PriceType enumTip;
	public int oyunPara;
}
