/*
 * Caches coroutine yield instructions so repeated waits reuse one object instead of allocating a
 * new one each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Yielders
{
    static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>(100);
    static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
    static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();

    public static WaitForEndOfFrame EndOfFrame
    {
        get { return _endOfFrame; }
    }

    public static WaitForFixedUpdate FixedUpdate
    {
        get { return _fixedUpdate; }
    }

    public static WaitForSeconds Get( float seconds )
    {
        // Entries are keyed by exact float value, so 0.1f and a computed 0.1000001f get separate
        // entries, and entries are never removed.
        if (!_timeInterval.ContainsKey(seconds))
		    _timeInterval.Add(seconds, new WaitForSeconds(seconds));

	    return _timeInterval[seconds];
	}


	/// <summary>
	/// Yields null each frame until RealTime.time passes start plus time. With a time of zero or
	/// less it ends without yielding once.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time)
	{
    	float start = RealTime.time;
    	while (RealTime.time < start + time)
		{
			yield return null;
		}
	}
}
