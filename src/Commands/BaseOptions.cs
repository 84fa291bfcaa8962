/*
 * Options shared by all commands, bound from the command line by CommandLineParser.
 */
using CommandLine;

namespace DPSCli.Commands
{
    public class BaseOptions
    {
        [Option('j', "json", HelpText = "JSON formatted Output.")]
        public bool JSON { get; set; }

        [Option('v', "vault", HelpText = "The Vault to query the entries from. Will default to the one set in the configuration.")]
        public string VaultID { get; set; }

        /// <summary>
        /// SessionKey and UserID have no Option attribute, so they cannot be set from arguments.
        /// ConfigurationProvider.UpdateOptions fills them from the stored configuration.
        /// </summary>
        public byte[] SessionKey { get; set; }

        public string UserID { get; set; }
    }
}
