using System.IO;
using Contract.ChargingPadLib;
using Contract.Common;

namespace Common.Storage.Basic
{
    /// <summary>
    /// Builds the storage folders of a feature: the current one, and the older one kept for migration.
    /// </summary>
    public class Utility
    {
        public string GetFeatureStoragePath(ChargingPad item, string profileId)
        {
            return Path.Combine("Profiles", profileId, "Devices", item.Device.Product_ID.ToString());
        }

        public string GetFeatureStoragePathForMigration(Device device, string profileId)
        {
            return Path.Combine("Devices", device.Product_ID.ToString(), profileId);
        }
    }
}
