/*
 * Options of the config verb; the vault and JSON switches it also uses are inherited from
 * BaseOptions.
 */
using CommandLine;

namespace DPSCli.Commands.Configuration
{
    [Verb("config", HelpText = "Sets the server URL and the default vault; with no option shows them.")]
    public class ConfigurationOptions : BaseOptions
    {
        [Option('s', "server", HelpText = "The server URL.")]
        public string Server { get; set; }

        [Option('c', "clear", HelpText = "Clears all stored configuration.")]
        public bool Clear { get; set; }
    }
}
