using System;
using System.Collections.Generic;

/// <summary>
/// The player's statistics, saved under the Easy Save key "Istatistik" and posted as "statics".
/// Race totals are kept per mode and track under the key "mode/track", where mode is the name of
/// the mode type (Type.ToString()); the getters take the mode type and an empty track for all
/// tracks of that mode.
/// </summary>
[Serializable]
public class UserStatics
{
	public int won;
	public int lose;
	public int totalPlayed;

	public Dictionary<string, int> cups = new Dictionary<string, int>();
	public Dictionary<string, long> distance = new Dictionary<string, long>();
	public Dictionary<string, int> overtakes = new Dictionary<string, int>();
	public Dictionary<string, int> bestDrift = new Dictionary<string, int>();
	public Dictionary<string, long> bestDistance = new Dictionary<string, long>();

	public UserStatics()
	{
	}

	/// <summary>
	/// Adds the cups, distance and overtakes of one finished game and keeps the best drift and
	/// distance of a single game.
	/// </summary>
	public void UpdateStats(string _mode, string _track, LevelResults _results)
	{
		string key = Key(_mode, _track);
		cups[key] = Read(cups, key) + _results.totalCups;
		distance[key] = Read(distance, key) + _results.distanceScore;
		overtakes[key] = Read(overtakes, key) + _results.overtakeScore;
		bestDrift[key] = Math.Max(Read(bestDrift, key), _results.driftScore);
		bestDistance[key] = Math.Max(Read(bestDistance, key), _results.distanceScore);
	}

	public int GetTotalCups(Type _mode, string _track)
	{
		int total = 0;
		foreach (string key in Keys(cups, _mode, _track))
		{
			total += cups[key];
		}
		return total;
	}

	public long GetTotalDistance(Type _mode, string _track)
	{
		long total = 0;
		foreach (string key in Keys(distance, _mode, _track))
		{
			total += distance[key];
		}
		return total;
	}

	public int GetTotalOvertake(Type _mode, string _track)
	{
		int total = 0;
		foreach (string key in Keys(overtakes, _mode, _track))
		{
			total += overtakes[key];
		}
		return total;
	}

	public int GetBestDrift(Type _mode, string _track)
	{
		int best = 0;
		foreach (string key in Keys(bestDrift, _mode, _track))
		{
			best = Math.Max(best, bestDrift[key]);
		}
		return best;
	}

	public long GetBestDistance(Type _mode, string _track)
	{
		long best = 0;
		foreach (string key in Keys(bestDistance, _mode, _track))
		{
			best = Math.Max(best, bestDistance[key]);
		}
		return best;
	}

	static string Key(string _mode, string _track)
	{
		return (_mode ?? string.Empty) + "/" + (_track ?? string.Empty);
	}

	static T Read<T>(Dictionary<string, T> _values, string _key)
	{
		T value;
		_values.TryGetValue(_key, out value);
		return value;
	}

	/// <summary>
	/// The keys of one mode and track, or of every track of the mode when the track is empty.
	/// </summary>
	static List<string> Keys<T>(Dictionary<string, T> _values, Type _mode, string _track)
	{
		List<string> keys = new List<string>();
		if (_values == null)
		{
			return keys;
		}
		string mode = _mode == null ? string.Empty : _mode.ToString();
		if (!string.IsNullOrEmpty(_track))
		{
			string key = Key(mode, _track);
			if (_values.ContainsKey(key))
			{
				keys.Add(key);
			}
			return keys;
		}
		string prefix = Key(mode, string.Empty);
		foreach (string key in _values.Keys)
		{
			if (key.StartsWith(prefix, StringComparison.Ordinal))
			{
				keys.Add(key);
			}
		}
		return keys;
	}
}
