// Stand-in for the back end's profile resolver: hands out the active profile that it was given.
using Common.ProfileLib;
using Common.Storage;
using Contract.Common;

namespace Stubs
{
    /// <summary>
    /// Fills a profile in with the id and name of the active profile.
    /// </summary>
    public class ProfileResolver : IDataProfileResolver, IFeatureResolver<Profile>
    {
        private readonly Profile _active;

        public ProfileResolver(Profile active)
        {
            _active = active;
        }

        public int Id
        {
            get { return (int)ModuleIdEnum.ResolvedDevice; }
        }

        public bool Get(ref Profile item)
        {
            item.ProfileId = _active.ProfileId;
            item.Name = _active.Name;
            return true;
        }
    }
}
