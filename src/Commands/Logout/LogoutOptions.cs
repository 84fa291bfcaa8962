/*
 * The logout verb adds no options to those of BaseOptions.
 */
using CommandLine;

namespace DPSCli.Commands.Logout
{
    [Verb("logout", HelpText = "Logs out from the server.")]
    public class LogoutOptions : BaseOptions
    {
    }
}
