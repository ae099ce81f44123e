namespace Common.Storage
{
    /// <summary>
    /// Stores one feature's data; Id tells the resolvers of a collection apart.
    /// </summary>
    public interface IDataFeatureResolver<T>
    {
        int Id { get; }

        bool Add(ref T item);

        bool Get(ref T item);

        bool Set(T item);

        bool Delete(T item);
    }
}
