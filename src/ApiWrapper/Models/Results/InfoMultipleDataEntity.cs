/*
 * A result carrying a list of T as Data beside the status fields.
 */
using System.Collections.Generic;

namespace DPSCli.ApiWrapper.Models.Results
{
    public class InfoMultipleDataEntity<T> : BaseResultEntity
    {
        public List<T> Data { get; set; }
    }
}
