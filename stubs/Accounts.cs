// Stand-in for the back end's IAccounts, of which the resolver uses no member.
namespace Stubs
{
    /// <summary>
    /// An empty IAccounts.
    /// </summary>
    public class Accounts : Common.IxtelinCentral.Accounts.IAccounts
    {
    }
}
