/*
 * Persists charging pad settings per profile through a server writer and keeps a copy for each
 * profile in an in-memory cache keyed by profile id. Add, Set and Delete change storage first and
 * touch the cache only when the storage call reports success. Get handles a reset request by
 * rewriting storage. Otherwise it tries the cache, then the current storage path, then a migration
 * path, and finally writes the caller's item as a default. When the caller's profile has an empty
 * id, a private helper asks the resolved-device profile resolver for the active profile before any
 * path is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Configurator;
using Common.DeviceCallbacks;
using Common.Internal;
using Common.ProfileLib;
using Common.IxtelinCentral.Accounts;
using Common.Storage;
using Common.Storage.Basic;
using Contract.ChargingPadLib;
using Contract.Common;
using Resolver.Storage.CacheLib;

namespace Resolver.Storage.ChargingPadLib
{
    /// <summary>
    /// Every cache key used in this class is a profile id, so the cache holds one ChargingPad per
    /// profile whatever the device or feature.
    /// </summary>
    public class ChargingPadDataResolver : StorageCache<Guid, ChargingPad>, IDataFeatureResolver<ChargingPad>
    {
        private readonly ITextLogger _logger;

        private IServerWriter _writer;
        private Basic.ILocalWriter _reader;
        private Utility _util;

        private readonly IDataProfileResolver _profile;
        private readonly IConfiguratorManager _manager;

        public int Id { get; set; }

        public ChargingPadDataResolver(ITextLogger logger, IServerWriter writer, Basic.ILocalWriter reader, Utility util, IEnumerable<IDataProfileResolver> profiles, IBrightnessCallback brightnessCallback, IConfiguratorManager manager, IAccounts accounts)
            : base(logger, accounts)
        {
            _logger = logger;
            _writer = writer;
            _reader = reader;
            _util = util;
            // Picks the first injected profile resolver whose Id is ResolvedDevice; it stays null
            // when none matches, and then GetProfileId fails and Set refuses to write.
            _profile = profiles.FirstOrDefault(resolver => resolver.Id == (int) ModuleIdEnum.ResolvedDevice);
            _manager = manager;
            // Id is set to the ChargingPad module value, the same kind of value used just above to
            // pick _profile.
            Id = (int)ModuleIdEnum.ChargingPad;
        }

        /// <summary>
        /// Returns false on a null item, a failed profile lookup, a failed write or any exception;
        /// the cache gets the item only after the write succeeds.
        /// </summary>
        public virtual bool Add(ref ChargingPad item)
        {
            var retVal = false;

            try
            {
                if (null != item)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()))
                    {
                        // The new Profile is assigned to item.Profile itself, so the caller's item
                        // keeps it even when the method later returns false.
                        var profile = item.Profile ?? (item.Profile = new Profile());

                        // A missing or empty profile id is looked up from the active profile
                        // before the path is built, so the write never lands under an empty-guid
                        // folder: when the lookup fails nothing is written.
                        if (profile.ProfileId.Equals(Guid.Empty))
                        {
                            if (!GetProfileId(ref profile))
                                return false;
                        }

                        // This profile is item.Profile, given a new Profile when it was null, so the
                        // write path and the cache key below use the same id.
                        retVal = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                        if (retVal)
                        {
                            // Caching after the write means a failed write leaves the cache as it
                            // was.
                            base.Add(item.Profile.ProfileId, item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions, including a null Device or Feature surfacing as a
                // NullReferenceException, end here as false.
                _logger.Error(string.Format("{0}: {1}", e, MethodBase.GetCurrentMethod().Name));
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Invalid input is logged and yields false; the cache entry is dropped only when the
        /// writer reports the delete succeeded.
        /// </summary>
        public virtual bool Delete(ChargingPad item)
        {
            var retVal = false;

            try
            {
                if (null != item && null != item.Profile && null != item.Device)
                {
                    if (!string.IsNullOrEmpty(item.Profile.ProfileId.ToString()) && !string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && null != _writer)
                    {
                        retVal = _writer.Delete(_util.GetFeatureStoragePath(item, item.Profile.ProfileId.ToString()), item.Feature.Id.ToString());

                        if (retVal)
                        {
                            // The entry is removed by profile id alone, the same key Add, Get and
                            // Set use.
                            base.Delete(item.Profile.ProfileId);
                        }
                    }
                    else
                    {
                        _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Fills item in place. Read and Add receive item by ref and may change it, so the profile
        /// and device are kept in locals and put back afterwards.
        /// </summary>
        public virtual bool Get(ref ChargingPad item)
        {
            var retVal = false;

            try
            {
                if (null != item && null != item.Device)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && null != _writer)
                    {
                        // item.Profile must be non-null here, since a null one throws and the
                        // catch returns false; profile is the same object, so setting Device and
                        // the id lookup change the caller's profile too.
                        var profile = item.Profile;
                        profile.Device = item.Device;

                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            // The lookup result is ignored, so the steps below use whatever id the
                            // profile holds afterwards.
                            GetProfileId(ref profile);
                        }

                        // A device tagged "reset" skips the cache and the reads: the item as
                        // passed is written over the stored value through Add.
                        if (item.Device.Tag.Equals("reset"))
                        {
                            if (Add(ref item))
                            {
                                item.Profile = profile;
                                item.Device = profile.Device;
                                retVal = true;
                            }
                            else
                            {
                                _logger.Error(string.Format("Failed to reset default profile for {0}.", item.Feature.Name));
                            }

                            // Add has already cached the item on success; this caches it again
                            // under the same id once Profile and Device are restored.
                            if (retVal)
                                base.Add(item.Profile.ProfileId, item);

                            return retVal;
                        }

                        // Retrieve data for current profile
                        ChargingPad returnData;
                        // A cache hit copies only ActiveDevice and IsConnected into item; every
                        // other field keeps the caller's value.
                        if (base.Get(profile.ProfileId, out returnData))
                        {
                            item.ActiveDevice = returnData.ActiveDevice;
                            item.IsConnected = returnData.IsConnected;
                            retVal = true;
                        }
                        else
                        {
                            // Read fills item through ref; on success the saved profile and device
                            // are put back, so the result carries the ones resolved above rather
                            // than whatever Read left.
                            retVal = _writer.Read(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);

                            if (retVal)
                            {
                                item.Profile = profile;
                                item.Device = profile.Device;
                            }
                            else
                            {
                                // Falls back to the migration path, built from the device and
                                // profile id; data found there is written to the current path and
                                // then deleted from the old one.
                                retVal = _writer.Read(_util.GetFeatureStoragePathForMigration(profile.Device, profile.ProfileId.ToString()), item.Feature.Id.ToString(), ref item);

                                if (retVal)
                                {
                                    retVal = _writer.Write(_util.GetFeatureStoragePath(item, profile.ProfileId.ToString()), item.Feature.Id.ToString(), item);

                                    if (retVal)
                                    {
                                        // retVal reports the rewrite. If the delete fails the
                                        // data still sits in both places, and it is cached and
                                        // returned all the same.
                                        _writer.Delete(_util.GetFeatureStoragePathForMigration(profile.Device, profile.ProfileId.ToString()), item.Feature.Id.ToString());

                                        base.Add(profile.ProfileId, item);
                                    }

                                    // Restored even when the rewrite fails, in which case retVal
                                    // is false although item holds the migrated data.
                                    item.Profile = profile;
                                    item.Device = profile.Device;
                                }
                                else
                                {
                                    // Neither path had data, so the item as the failed reads left
                                    // it is written as the default through Add.
                                    _logger.Warn(string.Format("Failed to get {0} from storage. Adding default.", item.Feature.Name));

                                    if (Add(ref item))
                                    {
                                        item.Profile = profile;
                                        item.Device = profile.Device;
                                        retVal = true;
                                    }
                                    else
                                    {
                                        _logger.Error(string.Format("Failed to add default profile for {0}.", item.Feature.Name));
                                    }

                                    if (retVal)
                                        base.Add(item.Profile.ProfileId, item);
                                }
                            }
                        }
                    }
                    else
                    {
                        _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Unlike Get, Set also requires the profile resolver to be present; a successful write is
        /// mirrored into the cache.
        /// </summary>
        public virtual bool Set(ChargingPad item)
        {
            var retVal = false;

            try
            {
                if (null != item && null != item.Device)
                {
                    if (!string.IsNullOrEmpty(item.Device.Product_ID.ToString()) && null != _writer && null != _profile)
                    {
                        var profile = item.Profile;
                        profile.Device = item.Device;

                        if (item.Profile.ProfileId == Guid.Empty)
                        {
                            // As in Get, a failed lookup is ignored and the write goes to whatever
                            // id the profile then holds.
                            GetProfileId(ref profile);
                        }
                        string storagePath = _util.GetFeatureStoragePath(item, profile.ProfileId.ToString());
                        _logger.Info(string.Format("{0}: Storage Path: {1}", MethodBase.GetCurrentMethod().Name, storagePath));
                        retVal = _writer.Write(storagePath, item.Feature.Id.ToString(), item);

                        if (retVal)
                        {
                            // Keyed by profile id, the same key Get looks up first.
                            base.Set(item.Profile.ProfileId, item);
                        }
                    }
                    else
                    {
                        _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                    }
                }
                else
                {
                    _logger.Error(string.Format("{0}: Invalid data.", MethodBase.GetCurrentMethod().Name));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Copies the id and name of the profile the resolver returns into item, and succeeds when
        /// item then has a non-empty name. Example: if the resolver's Get fails but item already
        /// has the name "Default", the result is true and the id is unchanged; a null name throws
        /// and returns false.
        /// </summary>
        private bool GetProfileId(ref Profile item)
        {
            try
            {
                if (null == _profile)
                    return false;

                var profile = item;

                // The cast throws if the resolver does not implement IFeatureResolver<Profile>,
                // and the catch turns that into false. Get may replace profile with another object
                // through ref, so the fields are copied back into item explicitly.
                if (((IFeatureResolver<Profile>) _profile).Get(ref profile))
                {
                    item.ProfileId = profile.ProfileId;
                    item.Name = profile.Name;
                }

                return (item.Name.Length > 0);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("{0}: {1}", MethodBase.GetCurrentMethod().Name, e));
                return false;
            }
        }
    }
}
