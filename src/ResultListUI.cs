using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result list of a results panel (round, bonus stage or game over): a row for every result node
/// of LevelManager.results, whose points count up one row after the other, then the total points
/// and money. Stop shows the final values at once.
/// </summary>
public class ResultListUI : MonoBehaviour
{
	[SerializeField]
	private UILabel[] titleLabels = new UILabel[0];
	[SerializeField]
	private UILabel[] scoreLabels = new UILabel[0];
	[SerializeField]
	private UILabel[] ptsLabels = new UILabel[0];
	[SerializeField]
	private UILabel totalPtsLabel;
	[SerializeField]
	private UILabel totalMoneyLabel;
	/// <summary>
	/// Seconds a row takes to count up, on the real clock.
	/// </summary>
	[SerializeField]
	private float rowDuration = 0.5f;

	private List<ResultNode> nodes = new List<ResultNode>();
	private int rows;

	void OnEnable()
	{
		StopAllCoroutines();
		nodes = LevelManager.Instance.results.nodes;
		rows = Mathf.Min(nodes.Count, Mathf.Min(titleLabels.Length, Mathf.Min(scoreLabels.Length, ptsLabels.Length)));

		for (int i = 0; i < titleLabels.Length; i++)
		{
			bool used = i < rows;
			titleLabels[i].gameObject.SetActive(used);
			if (i < scoreLabels.Length)
				scoreLabels[i].gameObject.SetActive(used);
			if (i < ptsLabels.Length)
				ptsLabels[i].gameObject.SetActive(used);
			if (!used)
				continue;
			titleLabels[i].text = Custom.GetLocalizeStr(nodes[i].localizeKey);
			scoreLabels[i].text = nodes[i].score;
			ptsLabels[i].text = Custom.ToStringFormat(0);
		}
		SetTotals(0);

		StartCoroutine(CountUp());
	}

	IEnumerator CountUp()
	{
		int total = 0;
		for (int i = 0; i < rows; i++)
		{
			int pts = nodes[i].pts;
			float time = 0f;
			while (time < rowDuration)
			{
				time += Time.unscaledDeltaTime;
				int shown = Mathf.RoundToInt(Mathf.Lerp(0, pts, time / rowDuration));
				ptsLabels[i].text = Custom.ToStringFormat(shown);
				SetTotals(total + shown);
				yield return null;
			}
			total += pts;
		}
		Stop();
	}

	public void Stop()
	{
		StopAllCoroutines();
		int total = 0;
		for (int i = 0; i < rows; i++)
		{
			ptsLabels[i].text = Custom.ToStringFormat(nodes[i].pts);
			total += nodes[i].pts;
		}
		SetTotals(total);
		if (totalMoneyLabel != null)
			totalMoneyLabel.text = Custom.ToCurrency(LevelManager.Instance.results.totalMoney);
	}

	void SetTotals(int totalPts)
	{
		if (totalPtsLabel != null)
			totalPtsLabel.text = Custom.ToStringFormat(totalPts);
		if (totalMoneyLabel != null)
			totalMoneyLabel.text = Custom.ToCurrency(0);
	}
}
