// Stand-ins for the store maker's online services Grow.Highway and Grow.Insights (not rebuilt). They connect
// to a remote service that does not exist here, so starting them does nothing.
namespace Grow.Highway
{
	public static class GrowHighway
	{
		public static void Initialize() { }
	}
}

namespace Grow.Insights
{
	public static class GrowInsights
	{
		public static void Initialize() { }
	}
}
