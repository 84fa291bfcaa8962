/*
 * Logs out on the server, then forgets the local login data. It returns 1 if the server reported
 * an error and 0 otherwise.
 */
namespace DPSCli.Commands.Logout
{
    public class LogoutCommand : BaseApiCommand<LogoutOptions>
    {
        public LogoutCommand(LogoutOptions options) : base(options)
        {
        }

        public override int Execute()
        {
            if (!CanExecute)
                return 1;

            var result = ApiWrapper.Logout();
            // Runs before the result is checked, so the local token, key and user id are cleared
            // even when the server call fails.
            ConfigurationProvider.ClearLoginData();

            if (result.HasError)
            {
                ManageErrorResult(result);
                return 1;
            }

            CliOutput.Success("Logged out.", Options.JSON);
            return 0;
        }
    }
}
