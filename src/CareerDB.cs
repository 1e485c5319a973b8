/*
 * Copies each season out of the serialized season objects into the m_seasons array, and does
 * nothing when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AllSeasons
{
	public List<CareerSeasonObj> careerSeasons = new List<CareerSeasonObj>();
}

public class CareerDB : ScriptableObject 
{
    public AllSeasons allSeasons;
	public Season[] m_seasons;

	public void Init(){
		if (allSeasons.careerSeasons.Count == 0)
			return;
		m_seasons = new Season[allSeasons.careerSeasons.Count];
		for (int i = 0; i < allSeasons.careerSeasons.Count; i++) {
			// An entry with a null season leaves its slot in m_seasons null.
			if (allSeasons.careerSeasons [i].m_season != null) {
				m_seasons[i] = allSeasons.careerSeasons [i].m_season;
			}
		}
	}
}
