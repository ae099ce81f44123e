namespace Common.Storage
{
    /// <summary>
    /// Stores items by folder path and name on the server.
    /// </summary>
    public interface IServerWriter
    {
        bool Write<T>(string path, string name, T item);

        bool Read<T>(string path, string name, ref T item);

        bool Delete(string path, string name);
    }
}
