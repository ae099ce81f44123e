using System;
using Contract.Common;

namespace Common.ProfileLib
{
    /// <summary>
    /// A user profile, and the device it was resolved for.
    /// </summary>
    public class Profile
    {
        public Guid ProfileId { get; set; }

        public string Name { get; set; }

        public Device Device { get; set; }
    }
}
