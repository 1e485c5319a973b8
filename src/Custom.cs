using System;
using System.Globalization;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers of the game: logging, localized text, number, score and time formats, UTC Unix
/// time stamps, score comparison and scene object helpers. Time stamps are whole seconds since
/// 1970-01-01 UTC; TimeTrial scores are thousandths of a second.
/// </summary>
public static class Custom
{
	/// <summary>
	/// Area a log line belongs to; it is written in front of the message.
	/// </summary>
	public enum DebugType
	{
		None,
		GameServices,
		ServerLogin,
		ServerSync,
		AddFriend,
		DeleteFriend,
		DownloadChallenge,
		GetChallenges,
		DoChallenge,
		SendCallengedResult,
		IAP,
		GetIAPProducts
	}

	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;
	static readonly System.Random random = new System.Random();

	const string letterChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
	const string digitChars = "0123456789";

	#region Log

	public static void DebugLog(object _msg, DebugType _type = DebugType.None)
	{
		if (_type == DebugType.None)
			Debug.Log(_msg);
		else
			Debug.Log("[" + _type + "] " + _msg);
	}

	public static void LogError(string _msg)
	{
		Debug.LogError(_msg);
	}

	#endregion

	#region Text

	/// <summary>
	/// The localized text of the key, with {0}, {1}... replaced by the given values in order. A
	/// text whose placeholders do not match the values is returned as it is.
	/// </summary>
	public static string GetLocalizeStr(this string _key, params string[] _replacements)
	{
		if (string.IsNullOrEmpty(_key))
			return string.Empty;

		string text = Localization.Get(_key);
		if (_replacements == null || _replacements.Length == 0)
			return text;

		try
		{
			return string.Format(invariant, text, _replacements);
		}
		catch (FormatException)
		{
			return text;
		}
	}

	/// <summary>
	/// Numbers without culture marks (floats with at most two decimals), dates as local day and
	/// time, anything else by its own ToString. Upper case and localization are applied on request.
	/// </summary>
	public static string ToString(object _value, bool _upperCase = false, bool _localize = false)
	{
		if (_value == null)
			return string.Empty;

		string text;
		if (_value is float || _value is double || _value is decimal)
			text = Convert.ToDouble(_value, invariant).ToString("0.##", invariant);
		else if (_value is DateTime)
			text = ((DateTime)_value).ToLocalTime().ToString("dd.MM.yyyy HH:mm", invariant);
		else if (_value is IFormattable)
			text = ((IFormattable)_value).ToString(null, invariant);
		else
			text = _value.ToString();

		if (_localize)
			text = GetLocalizeStr(text);
		if (_upperCase)
			text = text.ToUpperInvariant();
		return text;
	}

	/// <summary>
	/// A percentage with the sign in front, as the store shows discounts: 5 gives "%5".
	/// </summary>
	public static string ToPercent(this int _value)
	{
		return "%" + _value.ToString(invariant);
	}

	public static string UrlDecode(string _url)
	{
		if (string.IsNullOrEmpty(_url))
			return _url;
		return WebUtility.UrlDecode(_url);
	}

	#endregion

	#region Numbers

	/// <summary>
	/// Whole amount with thousands separators: 1234567 gives "1,234,567".
	/// </summary>
	public static string ToCurrency(long _amount)
	{
		return _amount.ToString("#,0", invariant);
	}

	public static string ToCurrency(float _amount)
	{
		return ToCurrency((long)Math.Round(_amount, MidpointRounding.AwayFromZero));
	}

	public static string ToStringFormat(int _value)
	{
		return ToCurrency(_value);
	}

	/// <summary>
	/// Converts a number or numeric text (as JSON decoding gives them) to int, rounding fractions
	/// and clamping to the int range. Null gives 0.
	/// </summary>
	public static int ToInt32(object _value)
	{
		if (_value == null)
			return 0;
		double d = Convert.ToDouble(_value, invariant);
		if (d >= int.MaxValue)
			return int.MaxValue;
		if (d <= int.MinValue)
			return int.MinValue;
		return (int)Math.Round(d, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// As ToInt32, for the unsigned range: negative values give 0.
	/// </summary>
	public static uint ToUInt32(object _value)
	{
		if (_value == null)
			return 0;
		double d = Convert.ToDouble(_value, invariant);
		if (d <= 0)
			return 0;
		if (d >= uint.MaxValue)
			return uint.MaxValue;
		return (uint)Math.Round(d, MidpointRounding.AwayFromZero);
	}

	#endregion

	#region Scores

	/// <summary>
	/// The better of two mission scores. TimeTrial (a time) and Classic (a rank) are better when
	/// lower, and a score of 0 or less there means "none", so the other one wins. Every other type
	/// is better when higher.
	/// </summary>
	public static long GetMaxScore(MissionType _type, long _score1, long _score2)
	{
		if (_type == MissionType.TimeTrial || _type == MissionType.Classic)
			return LowerIsBetter(_score1, _score2);
		return Math.Max(_score1, _score2);
	}

	/// <summary>
	/// The better of two hi-scores: lower for TimeTrial (0 or less meaning none), higher otherwise.
	/// </summary>
	public static long GetBestScore(ScoreType _type, long _score1, long _score2)
	{
		if (_type == ScoreType.TimeTrial)
			return LowerIsBetter(_score1, _score2);
		return Math.Max(_score1, _score2);
	}

	static long LowerIsBetter(long _score1, long _score2)
	{
		if (_score1 <= 0)
			return _score2;
		if (_score2 <= 0)
			return _score1;
		return Math.Min(_score1, _score2);
	}

	/// <summary>
	/// The hi-score kind a mission type is ranked by; Classic and SinglePlayer fall under the total
	/// score.
	/// </summary>
	public static ScoreType MissionTypeToScoreType(MissionType _type)
	{
		switch (_type)
		{
			case MissionType.Distance:
				return ScoreType.Distance;
			case MissionType.Drift:
				return ScoreType.Drift;
			case MissionType.Overtake:
				return ScoreType.Overtake;
			case MissionType.TimeTrial:
				return ScoreType.TimeTrial;
			default:
				return ScoreType.TotalScore;
		}
	}

	/// <summary>
	/// A mission score in its type's format: a time for TimeTrial, a place for Classic, a distance
	/// (with its unit unless _withUnit is false) for Distance, points otherwise.
	/// </summary>
	public static string ToScoreFormat(MissionType _type, long _score, bool _withUnit = true)
	{
		switch (_type)
		{
			case MissionType.TimeTrial:
				return Time2String(_score);
			case MissionType.Classic:
				return ToRank(_score);
			case MissionType.Distance:
				return _withUnit ? ToDistanceFormat(_score) : ToCurrency(_score);
			case MissionType.Drift:
				return ToHit(_score);
			default:
				return ToCurrency(_score);
		}
	}

	/// <summary>
	/// A hi-score in its type's format: a time for TimeTrial, a distance for Distance, points
	/// otherwise.
	/// </summary>
	public static string ToScoreFormat(ScoreType _type, long _score)
	{
		switch (_type)
		{
			case ScoreType.TimeTrial:
				return Time2String(_score);
			case ScoreType.Distance:
				return ToDistanceFormat(_score);
			default:
				return ToCurrency(_score);
		}
	}

	/// <summary>
	/// Drift points.
	/// </summary>
	public static string ToDriftScore(int _score)
	{
		return ToCurrency(_score);
	}

	/// <summary>
	/// Drift points of a mission.
	/// </summary>
	public static string ToHit(float _score)
	{
		return ToCurrency(_score);
	}

	/// <summary>
	/// A finishing place: 1 gives "1st", 2 "2nd", 3 "3rd", 11 "11th", 22 "22nd".
	/// </summary>
	public static string ToPosScore(int _position)
	{
		string suffix = "th";
		int lastTwo = Math.Abs(_position) % 100;
		if (lastTwo < 11 || lastTwo > 13)
		{
			switch (lastTwo % 10)
			{
				case 1:
					suffix = "st";
					break;
				case 2:
					suffix = "nd";
					break;
				case 3:
					suffix = "rd";
					break;
			}
		}
		return _position.ToString(invariant) + suffix;
	}

	/// <summary>
	/// The place of a Classic mission.
	/// </summary>
	public static string ToRank(float _rank)
	{
		return ToPosScore((int)Math.Round(_rank, MidpointRounding.AwayFromZero));
	}

	/// <summary>
	/// Seconds added to the round timer: 12 gives "+12s".
	/// </summary>
	public static string ToExtendedTimeScore(int _seconds)
	{
		return "+" + _seconds.ToString(invariant) + "s";
	}

	/// <summary>
	/// Meters with thousands separators: 1234.4 gives "1,234 m".
	/// </summary>
	public static string ToDistanceFormat(float _meters)
	{
		return ToCurrency(_meters) + " m";
	}

	/// <summary>
	/// The short distance of the label over an AI car: 123.6 gives "124m".
	/// </summary>
	public static string ToDistanceFormat2(float _meters)
	{
		return Math.Round(_meters, MidpointRounding.AwayFromZero).ToString("0", invariant) + "m";
	}

	/// <summary>
	/// A race distance in kilometers with two decimals: 12345 meters give "12.35 km".
	/// </summary>
	public static string ToDistanceScore(long _meters)
	{
		return (_meters / 1000.0).ToString("0.00", invariant) + " km";
	}

	#endregion

	#region Time

	public static long UtcTimestampNow()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static DateTime UtcTimestampToDate(long _timestamp)
	{
		return DateTimeOffset.FromUnixTimeSeconds(_timestamp).UtcDateTime;
	}

	/// <summary>
	/// True once at least _seconds have passed since the time stamp _last; a time stamp of 0 (never)
	/// has always passed.
	/// </summary>
	public static bool IsPassTime(long _last, long _seconds)
	{
		return UtcTimestampNow() - _last >= _seconds;
	}

	/// <summary>
	/// How long ago a time stamp was: "just now" under a minute, then minutes, hours and days.
	/// </summary>
	public static string TimeAgo(long _timestamp)
	{
		long seconds = Math.Max(0L, UtcTimestampNow() - _timestamp);
		if (seconds < 60)
			return "just now";
		if (seconds < 60 * 60)
			return (seconds / 60).ToString(invariant) + " min ago";
		if (seconds < 24 * 60 * 60)
			return (seconds / (60 * 60)).ToString(invariant) + " h ago";
		return (seconds / (24 * 60 * 60)).ToString(invariant) + " d ago";
	}

	/// <summary>
	/// A duration in its two largest units: 3725 seconds give "1h 2m", 62 give "1m 2s". Negative
	/// durations count as 0.
	/// </summary>
	public static string ToReadableTime(long _seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(0L, _seconds));
		if (span.Days > 0)
			return span.Days + "d " + span.Hours + "h";
		if (span.Hours > 0)
			return span.Hours + "h " + span.Minutes + "m";
		if (span.Minutes > 0)
			return span.Minutes + "m " + span.Seconds + "s";
		return span.Seconds + "s";
	}

	/// <summary>
	/// Seconds to the thousandths that TimeTrial scores are kept in: 83.5 gives 83500.
	/// </summary>
	public static long Time2Long(float _seconds)
	{
		return (long)Math.Round(_seconds * 1000.0, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Thousandths of a second as minutes, seconds and thousandths: 83500 gives "1:23.500".
	/// Negative times count as 0.
	/// </summary>
	public static string Time2String(long _thousandths)
	{
		long total = Math.Max(0L, _thousandths);
		long minutes = total / 60000;
		long seconds = total / 1000 % 60;
		long rest = total % 1000;
		return minutes.ToString(invariant) + ":" + seconds.ToString("00", invariant) + "." + rest.ToString("000", invariant);
	}

	/// <summary>
	/// Seconds in the same format: 83.5 gives "1:23.500".
	/// </summary>
	public static string Time2String(float _seconds)
	{
		return Time2String(Time2Long(_seconds));
	}

	#endregion

	#region Random

	/// <summary>
	/// A guest display name such as "Guest48213".
	/// </summary>
	public static string RandomUser()
	{
		return "Guest" + GetRandomStr(false, true, 5);
	}

	/// <summary>
	/// Random text of the given length from letters, digits or both.
	/// </summary>
	public static string GetRandomStr(bool _letters, bool _digits, int _length)
	{
		string chars = (_letters ? letterChars : string.Empty) + (_digits ? digitChars : string.Empty);
		if (chars.Length == 0)
			throw new ArgumentException("GetRandomStr needs letters or digits");

		StringBuilder text = new StringBuilder(_length);
		lock (random)
		{
			for (int i = 0; i < _length; i++)
				text.Append(chars[random.Next(chars.Length)]);
		}
		return text.ToString();
	}

	#endregion

	#region Scene objects

	/// <summary>
	/// A copy of the prefab; under a parent it sits at the parent's origin with no rotation and unit
	/// scale, as list nodes expect (callers that need the prefab's own placement set it after).
	/// </summary>
	public static GameObject CreateObject(GameObject _prefab, Transform _parent = null)
	{
		GameObject obj = UnityEngine.Object.Instantiate(_prefab);
		if (_parent != null)
		{
			Transform t = obj.transform;
			t.parent = _parent;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return obj;
	}

	/// <summary>
	/// Removes every child of the parent; they leave the hierarchy at once, so new nodes can be
	/// added in the same frame.
	/// </summary>
	public static void ClearNodes(Transform _parent)
	{
		for (int i = _parent.childCount - 1; i >= 0; i--)
		{
			Transform child = _parent.GetChild(i);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// The first transform named _name in the hierarchy under _root (the root included), searched
	/// depth first; inactive objects are skipped unless _includeInactive. Null when none.
	/// </summary>
	public static Transform SearchHierarchyForBone(Transform _root, string _name, bool _includeInactive = true)
	{
		if (_root == null)
			return null;
		if (_root.name == _name)
			return _root;
		for (int i = 0; i < _root.childCount; i++)
		{
			Transform child = _root.GetChild(i);
			if (!_includeInactive && !child.gameObject.activeSelf)
				continue;
			Transform found = SearchHierarchyForBone(child, _name, _includeInactive);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// True when the object's position is in front of the camera and inside its view.
	/// </summary>
	public static bool isObjectOnScreen(Camera _camera, Transform _target)
	{
		if (_camera == null || _target == null)
			return false;
		Vector3 viewport = _camera.WorldToViewportPoint(_target.position);
		return viewport.z > 0 && viewport.x >= 0 && viewport.x <= 1 && viewport.y >= 0 && viewport.y <= 1;
	}

	#endregion
}
