/// <summary>
/// The build number that the build stamps into the program; this build is not stamped, so it is
/// 0 (ProductConfiguration.GetVersion shows it as 0000).
/// </summary>
public static class buildnum
{
	public const int BUILD_NUMBER = 0;
}
