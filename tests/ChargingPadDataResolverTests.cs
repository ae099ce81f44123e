/*
 * Checks the charging pad resolver end to end against a JSON store in a temporary folder. Every
 * container is built through Example.Program.CreateContainer, so the registrations match the
 * host's. xUnit makes a new instance for each test, so each test gets its own root folder, logger
 * and writer, and Dispose removes the folder afterwards. Most tests take a resolver from a fresh
 * container, which separates what it reads from disk from what it keeps in memory. Stored pads are
 * read back straight from the writer under the name "1", the ChargingPad feature id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Internal;
using Common.ProfileLib;
using Common.Storage;
using Common.Storage.Basic;
using Contract.ChargingPadLib;
using Contract.Common;
using SimpleInjector;
using Stubs;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the resolver's jobs through a container joined as the example host joins it.
    /// </summary>
    public class ChargingPadDataResolverTests : IDisposable
    {
        /// <summary>
        /// Static and fixed, so CurrentPath and the resolver under test agree on the profile id in
        /// the storage path.
        /// </summary>
        private static readonly Profile Active = new Profile { ProfileId = new Guid("0b6a51f2-7c1e-4d7a-8f3b-2e9d4c6a1b5f"), Name = "Default" };

        /// <summary>
        /// A new GUID folder per test instance keeps tests from seeing each other's files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly RecordingLogger _logger = new RecordingLogger();
        private readonly ServerWriter _writer;
        private readonly Utility _util = new Utility();
        private readonly ProfileResolver _profileResolver = new ProfileResolver(Active);

        public ChargingPadDataResolverTests()
        {
            _writer = new ServerWriter(_root);
        }

        /// <summary>
        /// Deletes recursively, because the store creates nested Profiles and Devices folders.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void Package_AppendsOneSingletonChargingPadResolver()
        {
            var container = CreateContainer(_profileResolver);

            // Single throws unless exactly one ChargingPad resolver is registered.
            var resolver = container.GetAllInstances<IDataFeatureResolver<ChargingPad>>().Single();

            Assert.Equal((int)ModuleIdEnum.ChargingPad, resolver.Id);
            // A second lookup must return the same object, which only a singleton registration
            // gives.
            Assert.Same(resolver, container.GetAllInstances<IDataFeatureResolver<ChargingPad>>().Single());
        }

        [Fact]
        public void Add_StoresUnderCurrentPathWithActiveProfileId_AndRejectsNull()
        {
            var resolver = CreateResolver(_profileResolver);
            var pad = CreatePad("Mouse", true);
            // Add with a null item is expected to return false rather than throw.
            ChargingPad none = null;

            Assert.True(resolver.Add(ref pad));
            Assert.Equal(Active.ProfileId, pad.Profile.ProfileId);
            Assert.Equal("Mouse", ReadStored(CurrentPath()).ActiveDevice);
            Assert.False(resolver.Add(ref none));
        }

        [Fact]
        public void Set_ThenGetOnFreshContainer_ReadsStoredPad()
        {
            // Set and Get use separate containers, so Get cannot be served from the first
            // resolver's memory.
            Assert.True(CreateResolver(_profileResolver).Set(CreatePad("Mouse", true)));
            var pad = CreatePad(null, false);

            Assert.True(CreateResolver(_profileResolver).Get(ref pad));

            Assert.Equal("Mouse", pad.ActiveDevice);
            Assert.True(pad.IsConnected);
        }

        [Fact]
        public void Set_WithoutProfileResolver_LogsInvalidData()
        {
            // With no profile resolvers, the profile collection is empty, and Set is expected to
            // fail and log.
            Assert.False(CreateResolver().Set(CreatePad("Mouse", true)));
            Assert.Contains(_logger.Messages, m => m == "Error: Set: Invalid data.");
        }

        [Fact]
        public void Get_CacheHit_CopiesOnlyActiveDeviceAndIsConnected()
        {
            var resolver = CreateResolver(_profileResolver);
            resolver.Set(CreatePad("Mouse", true));
            // The stored file is removed, so a successful Get can only come from the resolver's
            // memory.
            _writer.Delete(CurrentPath(), "1");
            var pad = CreatePad(null, false);
            var device = pad.Device;

            Assert.True(resolver.Get(ref pad));

            Assert.Equal("Mouse", pad.ActiveDevice);
            Assert.True(pad.IsConnected);
            // On a cache hit the caller's pad object keeps its own Device, and only the two
            // settings are copied into it.
            Assert.Same(device, pad.Device);
            // The cached value is not written back to disk by Get.
            Assert.Null(ReadStored(CurrentPath()));
        }

        [Fact]
        public void Get_PadUnderMigrationPath_IsMovedToCurrentPath()
        {
            // The migration path is Devices/1234/<profile id>, the reverse nesting of the current
            // path.
            var oldPath = _util.GetFeatureStoragePathForMigration(new Device { Product_ID = 1234 }, Active.ProfileId.ToString());
            _writer.Write(oldPath, "1", CreatePad("Pen", true));
            var pad = CreatePad(null, false);

            Assert.True(CreateResolver(_profileResolver).Get(ref pad));

            Assert.Equal("Pen", pad.ActiveDevice);
            Assert.Equal("Pen", ReadStored(CurrentPath()).ActiveDevice);
            // Migration is expected to remove the file at the old path, not just copy it.
            Assert.Null(ReadStored(oldPath));
        }

        [Fact]
        public void Get_NothingStored_StoresCallersPadAsDefault()
        {
            var pad = CreatePad("Keyboard", false);

            // Nothing is stored anywhere for this product, so the caller's own values become the
            // stored default.
            Assert.True(CreateResolver(_profileResolver).Get(ref pad));

            Assert.Equal("Keyboard", ReadStored(CurrentPath()).ActiveDevice);
            Assert.Contains(_logger.Messages, m => m == "Warn: Failed to get ChargingPad from storage. Adding default.");
        }

        [Fact]
        public void Get_ResetTag_OverwritesStoredPad()
        {
            _writer.Write(CurrentPath(), "1", CreatePad("Mouse", true));
            // The "reset" tag asks Get to replace the stored Mouse pad with the caller's values.
            var pad = CreatePad("Pen", false, "reset");

            Assert.True(CreateResolver(_profileResolver).Get(ref pad));

            var stored = ReadStored(CurrentPath());
            Assert.Equal("Pen", stored.ActiveDevice);
            Assert.False(stored.IsConnected);
        }

        [Fact]
        public void Delete_RemovesStoredFileAndCacheEntry()
        {
            var resolver = CreateResolver(_profileResolver);
            resolver.Set(CreatePad("Mouse", true));
            var pad = CreatePad(null, false);
            // This Get fills the pad's profile and the cache, which Delete then needs.
            resolver.Get(ref pad);

            Assert.True(resolver.Delete(pad));

            Assert.Null(ReadStored(CurrentPath()));
            var again = CreatePad("Keyboard", false);
            // Getting "Keyboard" back shows the cache entry went with the file; a stale entry
            // would give Mouse.
            resolver.Get(ref again);
            Assert.Equal("Keyboard", again.ActiveDevice);
        }

        [Fact]
        public void Delete_WithoutProfile_LogsInvalidData()
        {
            var pad = CreatePad("Mouse", true);
            // With no profile there is no id to build a path from, so Delete is expected to
            // refuse.
            pad.Profile = null;

            Assert.False(CreateResolver(_profileResolver).Delete(pad));
            Assert.Contains(_logger.Messages, m => m == "Error: Delete: Invalid data.");
        }

        [Fact]
        public void ProfileResolverWithoutFeatureResolver_LogsLookupFailure_AndLeavesIdEmpty()
        {
            var pad = CreatePad("Mouse", true);

            // DataOnlyProfileResolver cannot be cast to IFeatureResolver<Profile>, so the lookup
            // is expected to log the cast exception.
            CreateResolver(new DataOnlyProfileResolver()).Add(ref pad);

            // The profile id stays Guid.Empty instead of the Add throwing.
            Assert.Equal(Guid.Empty, pad.Profile.ProfileId);
            Assert.Contains(_logger.Messages, m => m.StartsWith("Error: GetProfileId: System.InvalidCastException"));
        }

        private Container CreateContainer(params IDataProfileResolver[] profiles)
        {
            // Passes the recording logger and the temporary writer into the host's own
            // registration code.
            return Example.Program.CreateContainer(_logger, _writer, profiles);
        }

        private IDataFeatureResolver<ChargingPad> CreateResolver(params IDataProfileResolver[] profiles)
        {
            return CreateContainer(profiles).GetAllInstances<IDataFeatureResolver<ChargingPad>>().First(r => r.Id == (int)ModuleIdEnum.ChargingPad);
        }

        /// <summary>
        /// Product_ID 1234 and feature Id 1 fix both the folder and the file name that the helpers
        /// read.
        /// </summary>
        private static ChargingPad CreatePad(string activeDevice, bool isConnected, string tag = "")
        {
            return new ChargingPad
            {
                Device = new Device { Product_ID = 1234, Tag = tag },
                Profile = new Profile(),
                Feature = new Feature { Id = (int)ModuleIdEnum.ChargingPad, Name = "ChargingPad" },
                ActiveDevice = activeDevice,
                IsConnected = isConnected
            };
        }

        private string CurrentPath()
        {
            // Yields Profiles/<active id>/Devices/1234; the throwaway pad only supplies the
            // product id.
            return _util.GetFeatureStoragePath(CreatePad(null, false), Active.ProfileId.ToString());
        }

        private ChargingPad ReadStored(string path)
        {
            // Read leaves the ref untouched when the file is missing, so null means nothing is
            // stored.
            ChargingPad stored = null;
            _writer.Read(path, "1", ref stored);
            return stored;
        }

        /// <summary>
        /// Keeps each logged message with its level.
        /// </summary>
        private class RecordingLogger : ITextLogger
        {
            /// <summary>
            /// Messages carry the same level prefix as TextLogger, so tests match whole strings
            /// like "Error: Set: Invalid data.".
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            public void Error(string message)
            {
                Messages.Add(string.Format("Error: {0}", message));
            }

            public void Warn(string message)
            {
                Messages.Add(string.Format("Warn: {0}", message));
            }

            public void Info(string message)
            {
                Messages.Add(string.Format("Info: {0}", message));
            }
        }

        /// <summary>
        /// A profile resolver that lacks IFeatureResolver&lt;Profile&gt;.
        /// </summary>
        private class DataOnlyProfileResolver : IDataProfileResolver
        {
            /// <summary>
            /// Uses the same Id as ProfileResolver, so the only difference between them is the
            /// missing IFeatureResolver&lt;Profile&gt;.
            /// </summary>
            public int Id
            {
                get { return (int)ModuleIdEnum.ResolvedDevice; }
            }
        }
    }
}
