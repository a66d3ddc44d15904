namespace CPC.Helpers
{
    /// <summary>
    /// Holds the command line the program was started with, or the one a second launch forwarded.
    /// </summary>
    public class AppParamsProcessor
    {
        public static AppParamsProcessor _m = new AppParamsProcessor();

        /// <summary>
        /// The latest command line; empty until one is given.
        /// </summary>
        public string[] Params = new string[0];

        /// <summary>
        /// Null leaves the earlier command line in place.
        /// </summary>
        public void SetParams(string[] args)
        {
            if (args != null)
                Params = args;
        }
    }
}
