/*
 * Holds one error value of type T, fixed at construction and read-only after.
 */
namespace DPSCli
{
    public class CommandError<T>
    {
        public CommandError(T error)
        {
            Error = error;
        }

        public T Error { get; }
    }
}
