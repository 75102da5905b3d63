/*
 * Shortcuts to the current device's TV kind and size; each call looks the model up again.
 */
namespace RR_GameplayFramework
{
	public static class RREtcetera
	{
		public static bool IsAmazonTV()
		{
			return RRDeviceDatabase.Instance.CurrentDefinition.TV == RRDeviceDefinition.eTVKind.AmazonTV;
		}

		public static bool IsGoogleTV()
		{
			return RRDeviceDatabase.Instance.CurrentDefinition.TV == RRDeviceDefinition.eTVKind.GoogleTV;
		}

		public static bool isLargeDevice()
		{
			return RRDeviceDatabase.Instance.CurrentDefinition.LargeDevice;
		}
	}
}
