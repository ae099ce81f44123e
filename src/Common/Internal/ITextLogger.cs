namespace Common.Internal
{
    /// <summary>
    /// Writes the back end's log messages at their level.
    /// </summary>
    public interface ITextLogger
    {
        void Error(string message);

        void Warn(string message);

        void Info(string message);
    }
}
