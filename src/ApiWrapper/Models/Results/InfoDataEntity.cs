/*
 * A result carrying one Data value of type T beside the status fields.
 */
namespace DPSCli.ApiWrapper.Models.Results
{
    public class InfoDataEntity<T> : BaseResultEntity
    {
        public T Data { get; set; }
    }
}
