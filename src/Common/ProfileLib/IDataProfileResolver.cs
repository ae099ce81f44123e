namespace Common.ProfileLib
{
    /// <summary>
    /// A profile resolver of the container's collection; Id tells them apart.
    /// </summary>
    public interface IDataProfileResolver
    {
        int Id { get; }
    }
}
