/*
 * Runs one storage job on a charging pad from the command line. Main builds a container through
 * CreateContainer with three services: a console logger, a JSON file store under ./storage, and a
 * profile resolver that holds one fixed profile. It then takes the resolver whose Id equals
 * ModuleIdEnum.ChargingPad. It builds a pad from the arguments, dispatches on the verb and prints
 * the result with the pad's fields as the resolver left them. CreateContainer finishes every
 * registration before it returns, because Simple Injector refuses new registrations once the
 * container has resolved anything.
 */
using System;
using System.IO;
using System.Linq;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.IxtelinCentral.Accounts;
using Common.ProfileLib;
using Common.Storage;
using Common.Storage.Basic;
using Contract.ChargingPadLib;
using Contract.Common;
using Resolver.Storage.ChargingPadLib;
using SimpleInjector;
using Stubs;

namespace Example
{
    /// <summary>
    /// Does the host's part: builds the container, registers the package and runs one job.
    /// Usage: &lt;add|get|set|delete&gt; &lt;productId&gt; [activeDevice] [isConnected] [tag]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var container = CreateContainer(new TextLogger(), new ServerWriter(Path.Combine(Directory.GetCurrentDirectory(), "storage")), new ProfileResolver(new Profile { ProfileId = new Guid("6f1c2a8e-3b4d-4e5f-9a0b-1c2d3e4f5a6b"), Name = "Default" }));
            // ChargingPad is 1 in ModuleIdEnum, after ResolvedDevice at 0; First throws if no
            // registered resolver has that Id.
            var resolver = container.GetAllInstances<IDataFeatureResolver<ChargingPad>>().First(r => r.Id == (int)ModuleIdEnum.ChargingPad);

            // args[1] is parsed before the verb is checked, so fewer than two arguments throw
            // instead of printing usage. For example, "set 1234 Mouse true" gives product 1234,
            // ActiveDevice Mouse, IsConnected true and an empty Tag.
            var pad = new ChargingPad
            {
                Device = new Device { Product_ID = int.Parse(args[1]), Tag = args.Length > 4 ? args[4] : string.Empty },
                Profile = new Profile(),
                Feature = new Feature { Id = (int)ModuleIdEnum.ChargingPad, Name = "ChargingPad" },
                ActiveDevice = args.Length > 2 ? args[2] : null,
                IsConnected = args.Length > 3 && bool.Parse(args[3])
            };

            bool result;
            switch (args[0])
            {
                case "add":
                    result = resolver.Add(ref pad);
                    break;
                case "get":
                    result = resolver.Get(ref pad);
                    break;
                case "set":
                    result = resolver.Set(pad);
                    break;
                case "delete":
                    // Get runs first so the pad carries the resolved profile; if Get fails, &&
                    // skips Delete and false is printed.
                    result = resolver.Get(ref pad) && resolver.Delete(pad);
                    break;
                default:
                    // Verbs are matched case-sensitively, and an unknown verb returns here without
                    // touching storage.
                    Console.WriteLine("Usage: <add|get|set|delete> <productId> [activeDevice] [isConnected] [tag]");
                    return;
            }

            Console.WriteLine(string.Format("{0} ActiveDevice: {1}, IsConnected: {2}, Profile: {3} {4}", result, pad.ActiveDevice, pad.IsConnected, pad.Profile.Name, pad.Profile.ProfileId));
        }

        /// <summary>
        /// Registers the services that the resolver takes, then the package.
        /// </summary>
        public static Container CreateContainer(ITextLogger logger, IServerWriter writer, params IDataProfileResolver[] profiles)
        {
            var container = new Container();
            container.RegisterInstance(logger);
            container.RegisterInstance(writer);
            container.RegisterSingleton<Utility>();
            container.RegisterInstance<Resolver.Storage.Basic.ILocalWriter>(new LocalWriter());
            container.RegisterInstance<IBrightnessCallback>(new BrightnessCallback());
            container.RegisterInstance<IConfiguratorManager>(new ConfiguratorManager());
            container.RegisterInstance<IAccounts>(new Accounts());
            // When no profiles are passed, the collection is registered but empty.
            container.Collection.Register<IDataProfileResolver>(profiles);
            // The package is registered last, after every service it may take.
            new ChargingPadDataResolverPackage().RegisterServices(container);
            return container;
        }
    }
}
