/*
 * Outcomes of an API call, valued 0, 1 and 2 in declaration order, each with a Description text.
 */
using System.ComponentModel;

namespace DPSCli.ApiWrapper.Enums
{
    public enum SaveResult
    {
        [Description("Success.")]
        Success,

        [Description("The server reported an error:")]
        Error,

        [Description("Not logged in. Use the command 'login' to log in.")]
        WebApiRedirectToLogin
    }
}
