namespace Resolver.Storage.Basic
{
    /// <summary>
    /// Local storage handed to resolvers beside the server writer.
    /// </summary>
    public interface ILocalWriter
    {
    }
}
