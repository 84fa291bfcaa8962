/*
 * The exit verb adds no options to those of BaseOptions.
 */
using CommandLine;

namespace DPSCli.Commands.Exit
{
    [Verb("exit", HelpText = "Ends the interactive prompt.")]
    public class ExitOptions : BaseOptions
    {
    }
}
