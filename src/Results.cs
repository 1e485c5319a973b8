/*
 * Accumulates one race's results for the end screen. Each scoring category has a score field and a
 * points field: CalculatePts or AddNode fill a pair and append a ResultNode, and GameOverScore
 * adds to a pair and appends another node. TotalPts sums the points fields into totalPts, which
 * Pts2Money reads, so TotalPts has to run first. Cup counts are derived from the cups list, and
 * RoundResults holds raw per-round values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class LevelResults
{
	[HideInInspector] public int completedMissionCount = 0;
	[HideInInspector] public int missionsCompletedMoney = 0;
	[HideInInspector] public bool isMainMissionCompleted = false;

	[HideInInspector] public string missionScore;
	[HideInInspector] public int timeScore = 0;
	public int extendedTimeScore = 0;
	public int driftScore = 0;
	public int overtakeScore = 0;
	[HideInInspector] public long distanceScore = 0;
	public int positionScore = 0;
	[HideInInspector] public int perfectScore = 0;
	[HideInInspector] public int excellentScore = 0;
	[HideInInspector] public int outstandingScore = 0;
	public int rounds = 0;
	public int playedBonusLevels = 0;
	public int bonusScore = 0;
	public int bonusMissedScore = 0;
	public int revives = 0;

	[HideInInspector] public int timePts = 0;
	public int extendedTimePts = 0;
	public int driftPts = 0;
	public int overtakePts = 0;
	[HideInInspector] public int distancePts = 0;
	public int positionPts = 0;
	[HideInInspector] public int perfectPts = 0;
	[HideInInspector] public int excellentPts = 0;
	[HideInInspector] public int outstandingPts = 0;
	public int roundsPts = 0;
	public int bonusScorePts = 0;
	public int bonusMissedScorePts = 0;
	public int totalBonusPts = 0;
	public int totalPts = 0;

	public int totalMoney = 0;
	[HideInInspector] public int totalGold = 0;
	public bool wonCup = false;
	public bool isHiScore = false;
	public List<CupType> cups = new List<CupType>();
	public List<ResultNode> nodes = new List<ResultNode>();

	public LevelResults()
	{

	}
	
	/// <summary>
	/// Copies the scores, points, money, bonus and count fields, and builds new cups and nodes
	/// lists that still share their ResultNode objects. The mission fields, totalGold and wonCup
	/// stay at their defaults.
	/// </summary>
	public LevelResults(LevelResults _copy)
	{	
		this.timeScore = _copy.timeScore;
		this.extendedTimeScore = _copy.extendedTimeScore;
		this.driftScore = _copy.driftScore;
		this.overtakeScore = _copy.overtakeScore;
		this.distanceScore = _copy.distanceScore;
		this.positionScore = _copy.positionScore;
		this.perfectScore = _copy.perfectScore;
		this.excellentScore = _copy.excellentScore;
		this.outstandingScore = _copy.outstandingScore;

		this.timePts = _copy.timePts;
		this.extendedTimePts = _copy.extendedTimePts;
		this.driftPts = _copy.driftPts;
		this.overtakePts = _copy.overtakePts;
		this.distancePts = _copy.distancePts;
		this.positionPts = _copy.positionPts;
		this.perfectPts = _copy.perfectPts;
		this.excellentPts = _copy.excellentPts;
		this.outstandingPts = _copy.outstandingPts;
		this.roundsPts = _copy.roundsPts;
		this.totalPts = _copy.totalPts;
		
		this.totalMoney = _copy.totalMoney;		

		this.revives = _copy.revives;
		
		this.playedBonusLevels = _copy.playedBonusLevels;		
		
		this.bonusScorePts = _copy.bonusScorePts;
		this.bonusScore = _copy.bonusScore;
		this.totalBonusPts = _copy.totalBonusPts;
		this.bonusMissedScore = _copy.bonusMissedScore;
		this.bonusMissedScorePts = _copy.bonusMissedScorePts;
		
		this.cups = new List<CupType>(_copy.cups);
		this.nodes = new List<ResultNode>(_copy.nodes);
		this.isHiScore = _copy.isHiScore;
		this.rounds = _copy.rounds;
	}

	public int totalCups {get {return cups.Count;}}

	/// <summary>
	/// Each cup-type count rescans the cups list; bronze cups match CupType.Bronz.
	/// </summary>
	public int totalGoldCups
	{
		get
		{
			int i = 0;
			foreach(CupType _cupType in cups)
				if(_cupType == CupType.Gold)i++;
			return i;
		}
	}

	public int totalSilverCups
	{
		get
		{
			int i = 0;
			foreach(CupType _cupType in cups)
				if(_cupType == CupType.Silver)i++;
			return i;
		}
	}

	public int totalBronzeCups
	{
		get
		{
			int i = 0;
			foreach(CupType _cupType in cups)
				if(_cupType == CupType.Bronz)i++;
			return i;
		}
	}

	/// <summary>
	/// The ref parameters let callers target any score and points pair. Points are score times
	/// ptsPerScore, rounded by Mathf.RoundToInt, which sends halves to the even integer: 37 drifts
	/// at 2.5 give 92.5, which becomes 92.
	/// </summary>
	public ResultNode CalculatePts(ref int m_ScoreName, ref int m_PtsName, int score, float ptsPerScore, string nodeLocalizeTitle, Func<int, string> func)
	{		
		m_ScoreName 	= score;
		m_PtsName 	= Mathf.RoundToInt(m_ScoreName * ptsPerScore);
		return AddNode(ref m_ScoreName, ref m_PtsName, nodeLocalizeTitle, func);
	}

	/// <summary>
	/// func turns the integer score into display text. Every call appends a new row, so calling it
	/// twice for one category shows two rows.
	/// </summary>
	public ResultNode AddNode(ref int m_ScoreName, ref int m_PtsName, string nodeLocalizeTitle, Func<int, string> func)
	{
		ResultNode node = new ResultNode(nodeLocalizeTitle, func.Invoke(m_ScoreName),m_PtsName);
		nodes.Add(node);
		return node;
	}

	/// <summary>
	/// Adds m_Score and m_Pts to the running pair and appends a node with the new totals under
	/// m_ResultNode's key. The earlier node stays in the list, so 10 points plus 5 adds a second
	/// row showing 15.
	/// </summary>
	public void GameOverScore(ref int m_ScoreName, ref int m_PtsName, int m_Score, int m_Pts, ResultNode m_ResultNode, Func<int, string> func)
	{		
		m_PtsName = m_PtsName + m_Pts;
		m_ScoreName = m_ScoreName + m_Score;

		ResultNode node = new ResultNode(m_ResultNode.localizeKey,func.Invoke(m_ScoreName), m_PtsName);

		nodes.Add (node);
	}

	/// <summary>
	/// Reads totalPts as last stored by TotalPts; for example, 150 points at 0.4 give 60 money.
	/// </summary>
	public void Pts2Money(float moneyPerPts)
	{ 
		this.totalMoney = Mathf.RoundToInt(this.totalPts * moneyPerPts);
	}

	/// <summary>
	/// bonusScorePts and bonusMissedScorePts are not added here; bonus points count only through
	/// totalBonusPts.
	/// </summary>
	public int TotalPts()
	{
		totalPts = timePts+extendedTimePts+driftPts+overtakePts+distancePts+positionPts+perfectPts+excellentPts+outstandingPts+roundsPts+totalBonusPts;
		return totalPts;
	}
	
	/// <summary>
	/// Keeps the lowest non-zero position, with 0 meaning unset: from 0, reporting 3, then 1, then
	/// 2 leaves 1.
	/// </summary>
	public void SetBestPosition(int m_PosScore)
	{
		if(positionScore == 0)
			positionScore = m_PosScore;
		else
			if(positionScore > m_PosScore)
				positionScore = m_PosScore;	
	}
}

public class ResultNode
{
	public string localizeKey;
	public string score;
	public int pts;

	public ResultNode(string _localizeKey, string _score, int _pts)
	{
		localizeKey = _localizeKey;
		score = _score;
		pts = _pts;
	}
}

[System.Serializable]
public class RoundResults
{
	public long overtake;
	public long perfect;
	public long excellent;
	public long outstanding;
	public long distance;
	public long totalTime;
	public float extendedTime;
	public long drift;
	public float position;

	public RoundResults()
	{
		
	}
}
