/*
 * Logs in and, on success, stores the session locally. It returns 1 on failure, having written
 * nothing to the configuration, and 0 after saving the token, key and user id.
 */
namespace DPSCli.Commands.Login
{
    public class LoginCommand : BaseApiCommand<LoginOptions>
    {
        public LoginCommand(LoginOptions options) : base(options)
        {
        }

        public override int Execute()
        {
            // Unlike the entry commands, no vault is selected before logging in.
            if (!CanExecute)
                return 1;

            var result = ApiWrapper.Login(Options.UserName, Options.Password);

            if (result.HasError)
            {
                ManageErrorResult(result);
                return 1;
            }

            // The token is stored as text in Guid's default hyphenated form; the tests expect a
            // 32-byte SessionKey to come back from the configuration.
            ConfigurationProvider.Update(new DPSCli.Configuration
            {
                TokenID = result.Data.TokenID.ToString(),
                SessionKey = result.Data.SessionKey,
                UserID = result.Data.UserID
            });
            CliOutput.Success("Logged in.", Options.JSON);
            return 0;
        }
    }
}
