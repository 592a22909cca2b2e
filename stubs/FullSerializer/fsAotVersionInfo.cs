// Stand-in for FullSerializer's fsAotVersionInfo: the version data an AOT converter reports.
namespace FullSerializer {
	public struct fsAotVersionInfo {
	}
}
