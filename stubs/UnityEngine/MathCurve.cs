// Stand-in for Unity's UnityEngine.AnimationCurve and UnityEngine.Keyframe (engine not available here).
namespace UnityEngine
{
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;
		[SerializeField] float m_InTangent;
		[SerializeField] float m_OutTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	// Keys sorted by time; between two keys the value follows a cubic Hermite spline built from the left key's
	// out tangent and the right key's in tangent. Outside the keys the curve holds the first/last value.
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])Curve.Clone(); }
			set
			{
				Keyframe[] sorted = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				System.Array.Sort(sorted, (p, q) => p.time.CompareTo(q.time));
				m_Curve = sorted;
			}
		}

		public int length { get { return Curve.Length; } }

		Keyframe[] Curve { get { return m_Curve ?? (m_Curve = new Keyframe[0]); } }

		public float Evaluate(float time)
		{
			Keyframe[] k = Curve;
			if (k.Length == 0)
				return 0f;
			if (time <= k[0].time)
				return k[0].value;
			if (time >= k[k.Length - 1].time)
				return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < time)
				i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			// An infinite tangent makes a step: the left value holds until the next key.
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
				return a.value;
			float s = (time - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		// A straight line between two points (the slope is the tangent between the keys; flat outside them).
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}
	}
}
