/*
 * Verb set-credentials. All three options are required. The password is taken verbatim; the tests
 * pass one with a space and a non-ASCII letter. The vault switch comes from BaseOptions.
 */
using System;
using CommandLine;

namespace DPSCli.Commands.SetCredentials
{
    [Verb("set-credentials", HelpText = "Sets the user name and password of an entry.")]
    public class SetCredentialsOptions : BaseOptions
    {
        [Option('e', "entry", Required = true, HelpText = "The entry id.")]
        public Guid EntryID { get; set; }

        [Option('u', "username", Required = true, HelpText = "The user name.")]
        public string UserName { get; set; }

        [Option('p', "password", Required = true, HelpText = "The password.")]
        public string Password { get; set; }
    }
}
