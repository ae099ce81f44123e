namespace Common.Storage
{
    /// <summary>
    /// Fills an item in place with what the resolver holds for it.
    /// </summary>
    public interface IFeatureResolver<T>
    {
        bool Get(ref T item);
    }
}
