using System;

namespace ZPStudio
{
	/// <summary>
	/// Two control points at point1Scope and point2Scope of the way, each moved by up to the range
	/// on each axis.
	/// </summary>
	[Serializable]
	public class FangAnTwo
	{
		public float point1Scope;
		public float point2Scope;
		public float xRange;
		public float yRange;
		public float zRange;
	}
}
