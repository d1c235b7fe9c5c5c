using UnityEngine;

namespace ZPStudio
{
	/// <summary>
	/// A Bézier curve through its points, run over lifeTime seconds. Progress is time / lifeTime,
	/// clamped to 0..1 and passed through speedCurve where that curve has keys.
	/// </summary>
	public class CurvePath
	{
		private float lifeTime;
		private Vector3[] points;
		private AnimationCurve speedCurve;

		public CurvePath(float lifeTime, Vector3[] points, AnimationCurve speedCurve)
		{
			this.lifeTime = lifeTime;
			this.points = points;
			this.speedCurve = speedCurve;
		}

		public Vector3 GetPositionAtTime(float time)
		{
			float t = Mathf.Min(time / lifeTime, 1);
			if (speedCurve != null && speedCurve.length > 0)
			{
				t = speedCurve.Evaluate(t);
			}
			// De Casteljau: lerp neighbouring points until one is left.
			Vector3[] p = (Vector3[])points.Clone();
			for (int n = p.Length - 1; n > 0; n--)
			{
				for (int i = 0; i < n; i++)
				{
					p[i] = Vector3.Lerp(p[i], p[i + 1], t);
				}
			}
			return p[0];
		}

		public void AdjustEndPoint(Vector3 point)
		{
			points[points.Length - 1] = point;
		}

		public bool IsOver(float time)
		{
			return time >= lifeTime;
		}
	}
}
