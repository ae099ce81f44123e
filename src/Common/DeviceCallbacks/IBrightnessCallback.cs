namespace Common.DeviceCallbacks
{
    /// <summary>
    /// The back end's brightness callback, handed to resolvers.
    /// </summary>
    public interface IBrightnessCallback
    {
    }
}
