namespace Common.Configurator
{
    /// <summary>
    /// The back end's configurator manager, handed to resolvers.
    /// </summary>
    public interface IConfiguratorManager
    {
    }
}
