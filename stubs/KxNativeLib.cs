// Stand-in for the KxNativeLib native device plug-in: the device has no advertising ID here.
public static class KxNativeLib
{
	public static string GetAdvertisingID()
	{
		return string.Empty;
	}
}
