// Stand-in for the back end's IConfiguratorManager, of which the resolver uses no member.
namespace Stubs
{
    /// <summary>
    /// An empty IConfiguratorManager.
    /// </summary>
    public class ConfiguratorManager : Common.Configurator.IConfiguratorManager
    {
    }
}
