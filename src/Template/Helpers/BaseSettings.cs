namespace Template.Helpers
{
    /// <summary>
    ///     Every settings should/could have a DebugMode
    /// </summary>
    public class BaseSettings
    {
        public bool debugOn;
    }
}
