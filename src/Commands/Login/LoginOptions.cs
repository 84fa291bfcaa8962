/*
 * Verb login; both the user name and the password options are required, so the command-line
 * library reports an error if either is left out.
 */
using CommandLine;

namespace DPSCli.Commands.Login
{
    [Verb("login", HelpText = "Logs in to the server.")]
    public class LoginOptions : BaseOptions
    {
        [Option('u', "username", Required = true, HelpText = "The user name.")]
        public string UserName { get; set; }

        [Option('p', "password", Required = true, HelpText = "The password.")]
        public string Password { get; set; }
    }
}
