// Stand-in for Unity's UnityEngine.Mathf and UnityEngine.Random (engine not available here).
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Tan(float f) { return (float)System.Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		// Midpoints round to the even neighbour, as System.Math.Round.
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }

		// 1 for zero and positive values, -1 for negative ones.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }

		// Lerp that goes the short way round when the values are angles in degrees.
		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}

		public static float InverseLerp(float a, float b, float value)
		{
			if (a != b)
				return Clamp01((value - a) / (b - a));
			return 0f;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		// Shortest signed difference from current to target, in degrees (-180..180].
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f)
				delta -= 360f;
			return delta;
		}

		// t wrapped into 0..length.
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		// t bounced between 0 and length.
		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}

		// Critically damped spring towards target; smoothTime is roughly the time to get there. The exponential
		// decay is approximated by 1/(1+k+0.48k^2+0.235k^3) (Game Programming Gems 4, ch. 1.10).
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float originalTarget = target;
			float maxChange = maxSpeed * smoothTime;
			float change = Clamp(current - target, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			// Never overshoot the target.
			if (originalTarget - current > 0f == output > originalTarget)
			{
				output = originalTarget;
				currentVelocity = 0f;
			}
			return output;
		}

		// Gradient noise in 0..1 (about 0.5 on average), smooth in x and y, the same for the same input.
		public static float PerlinNoise(float x, float y)
		{
			return Clamp01(Perlin.Noise(x, y) * 0.5f + 0.5f);
		}
	}

	// 2D gradient noise on a fixed, seeded permutation of 0..255.
	internal static class Perlin
	{
		static readonly int[] perm = BuildPermutation();

		static int[] BuildPermutation()
		{
			int[] p = new int[256];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			// Fisher-Yates shuffle driven by a fixed linear congruential generator.
			uint state = 0x2545F491u;
			for (int i = 255; i > 0; i--)
			{
				state = state * 1664525u + 1013904223u;
				int j = (int)((state >> 8) % (uint)(i + 1));
				int tmp = p[i];
				p[i] = p[j];
				p[j] = tmp;
			}
			int[] doubled = new int[512];
			for (int i = 0; i < 512; i++)
				doubled[i] = p[i & 255];
			return doubled;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		// Dot product of the offset with one of eight unit-ish gradient directions.
		static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				case 3: return -x - y;
				case 4: return x;
				case 5: return -x;
				case 6: return y;
				default: return -y;
			}
		}

		// Result roughly in -1..1.
		internal static float Noise(float x, float y)
		{
			float fx = (float)System.Math.Floor(x), fy = (float)System.Math.Floor(y);
			int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
			x -= fx;
			y -= fy;
			float u = Fade(x), v = Fade(y);
			int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1];
			int ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
			float x1 = Mathf.LerpUnclamped(Grad(aa, x, y), Grad(ba, x - 1f, y), u);
			float x2 = Mathf.LerpUnclamped(Grad(ab, x, y - 1f), Grad(bb, x - 1f, y - 1f), u);
			return Mathf.LerpUnclamped(x1, x2, v);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		static readonly object gate = new object();

		// 0..1, both ends included.
		public static float value
		{
			get
			{
				lock (gate)
					return (float)(generator.Next(0, 16777217) / 16777216.0);
			}
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min..max-1 (max excluded); min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			lock (gate)
				return generator.Next(min, max);
		}
	}
}
