namespace Common.IxtelinCentral.Accounts
{
    /// <summary>
    /// The back end's accounts, handed to resolvers.
    /// </summary>
    public interface IAccounts
    {
    }
}
