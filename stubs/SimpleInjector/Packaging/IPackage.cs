// Stand-in for the SimpleInjector.Packaging package's IPackage, which no registry here serves:
// a package of registrations that the host's container calls.
namespace SimpleInjector.Packaging
{
    /// <summary>
    /// Registers a package's services in the container.
    /// </summary>
    public interface IPackage
    {
        void RegisterServices(Container container);
    }
}
