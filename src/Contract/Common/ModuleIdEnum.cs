namespace Contract.Common
{
    /// <summary>
    /// The ids of the back end's modules and resolvers.
    /// </summary>
    public enum ModuleIdEnum
    {
        ResolvedDevice,
        ChargingPad
    }
}
