/// <summary>
/// Sub-platform ids that files of other versions test for and SubPlatformType does not list.
/// No build of this tree runs on them, so the branches that test for them stay off.
/// </summary>
public static class EnumSubPlatformId
{
	public const int ELTELIO_IOS = 10;
	public const int ELTELIO_A_IOS = 11;
	public const int ELTELIO_GOOGLE = 12;
}

public enum PlatformInfo
{
	AMAZON_SUB_STORE = 4,
	GALAXY_SUB_STORE = 5,
}
