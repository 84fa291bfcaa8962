/*
 * Settings kept between runs by ConfigurationProvider as one JSON object: the server, the login
 * data and the default vault.
 */
namespace DPSCli
{
    public class Configuration
    {
        public string Server { get; set; }

        public byte[] SessionKey { get; set; }

        public string TokenID { get; set; }

        public string UserID { get; set; }

        public string VaultID { get; set; }
    }
}
