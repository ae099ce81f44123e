namespace Contract.Common
{
    /// <summary>
    /// A device feature; its Id names the stored file.
    /// </summary>
    public class Feature
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
