// Stand-in for the back end's Basic.ILocalWriter, of which the resolver uses no member.
namespace Stubs
{
    /// <summary>
    /// An empty Basic.ILocalWriter.
    /// </summary>
    public class LocalWriter : Resolver.Storage.Basic.ILocalWriter
    {
    }
}
