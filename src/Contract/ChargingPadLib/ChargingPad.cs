using Common.ProfileLib;
using Contract.Common;

namespace Contract.ChargingPadLib
{
    /// <summary>
    /// A wireless charging pad's settings for one device and profile.
    /// </summary>
    public class ChargingPad
    {
        public Device Device { get; set; }

        public Profile Profile { get; set; }

        public Feature Feature { get; set; }

        public string ActiveDevice { get; set; }

        public bool IsConnected { get; set; }
    }
}
