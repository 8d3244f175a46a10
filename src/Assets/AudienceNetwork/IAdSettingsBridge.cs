/*
 * An interface with two settings calls: register a test device id and set a URL prefix.
 */
namespace AudienceNetwork
{
	interface IAdSettingsBridge
	{
		void addTestDevice(string deviceID);
		void setUrlPrefix(string urlPrefix);
	}
}
