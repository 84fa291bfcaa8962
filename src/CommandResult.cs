/*
 * Wraps a command's output, as ConfigurationCommand and GetCredentialsCommand do before calling
 * ToJSON.
 */
namespace DPSCli
{
    public class CommandResult<T>
    {
        public CommandResult(T result)
        {
            Result = result;
        }

        public T Result { get; }
    }
}
