/*
 * Pairs a price type with an amount that starts at zero.
 */
using UnityEngine;

public class PriceGroup
{
	public PriceType type;
	public int amount = 0;
}
