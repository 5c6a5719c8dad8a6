namespace renriria.helpers
{
    public class Version
    {
        /// <summary>
        /// The version of this assembly, sent with the update check.
        /// </summary>
        public static string Get()
        {
            return typeof(Version).Assembly.GetName().Version.ToString();
        }
    }
}
