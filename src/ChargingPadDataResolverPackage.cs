/*
 * Registers the charging pad resolver with the SimpleInjector container as one more member of the
 * charging pad feature resolver collection.
 */
using Common.IxtelinCentral.Accounts;
using Common.Configurator;
using Common.Internal;
using Common.ProfileLib;
using Common.Storage.Basic;
using Common.DeviceCallbacks;
using Common.Storage;
using SimpleInjector;
using SimpleInjector.Advanced;
using SimpleInjector.Packaging;
using Contract.ChargingPadLib;

namespace Resolver.Storage.ChargingPadLib
{
    public class ChargingPadDataResolverPackage : IPackage
    {
        public void RegisterServices(Container container)
        {
            // The singleton lifestyle gives every consumer one shared instance, and so one shared
            // cache.
            container.AppendToCollection(typeof(IDataFeatureResolver<ChargingPad>), Lifestyle.Singleton.CreateRegistration<ChargingPadDataResolver>(container));
        }
    }
}
