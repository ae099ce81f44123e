namespace Contract.Common
{
    /// <summary>
    /// A device by its product id; Tag carries a request such as "reset".
    /// </summary>
    public class Device
    {
        public int Product_ID { get; set; }

        public string Tag { get; set; } = string.Empty;
    }
}
