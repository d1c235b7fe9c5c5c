using System;

namespace ZPStudio
{
	/// <summary>
	/// One control point: a random fraction between pointScopeStart and pointScopeEnd of the way,
	/// moved by up to the range on each axis.
	/// </summary>
	[Serializable]
	public class FangAnOne
	{
		public float pointScopeStart;
		public float pointScopeEnd;
		public float xRange;
		public float yRange;
		public float zRange;
	}
}
