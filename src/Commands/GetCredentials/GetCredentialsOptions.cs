/*
 * Verb get-credentials; the entry id is required and read as a Guid, the vault switch comes from
 * BaseOptions.
 */
using System;
using CommandLine;

namespace DPSCli.Commands.GetCredentials
{
    [Verb("get-credentials", HelpText = "Shows the user name and password of an entry.")]
    public class GetCredentialsOptions : BaseOptions
    {
        [Option('e', "entry", Required = true, HelpText = "The entry id.")]
        public Guid EntryID { get; set; }
    }
}
