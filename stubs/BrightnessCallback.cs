// Stand-in for the back end's IBrightnessCallback, of which the resolver uses no member.
namespace Stubs
{
    /// <summary>
    /// An empty IBrightnessCallback.
    /// </summary>
    public class BrightnessCallback : Common.DeviceCallbacks.IBrightnessCallback
    {
    }
}
