// Stand-in for the back end's IServerWriter: a store on disk that keeps each item as JSON
// in <root>/<path>/<name>.json.
using System.IO;
using System.Text.Json;
using Common.Storage;

namespace Stubs
{
    /// <summary>
    /// Keeps each item as a JSON file under the root folder.
    /// </summary>
    public class ServerWriter : IServerWriter
    {
        private readonly string _root;

        public ServerWriter(string root)
        {
            _root = root;
        }

        public bool Write<T>(string path, string name, T item)
        {
            Directory.CreateDirectory(Path.Combine(_root, path));
            File.WriteAllText(GetFile(path, name), JsonSerializer.Serialize(item));
            return true;
        }

        public bool Read<T>(string path, string name, ref T item)
        {
            var file = GetFile(path, name);

            if (!File.Exists(file))
                return false;

            item = JsonSerializer.Deserialize<T>(File.ReadAllText(file));
            return true;
        }

        public bool Delete(string path, string name)
        {
            var file = GetFile(path, name);

            if (!File.Exists(file))
                return false;

            File.Delete(file);
            return true;
        }

        private string GetFile(string path, string name)
        {
            return Path.Combine(_root, path, string.Format("{0}.json", name));
        }
    }
}
