/*
 * Login answer: a token id, session key bytes and a user id, which LoginCommand stores.
 */
using System;

namespace DPSCli.ApiWrapper.Models
{
    public class SessionModel
    {
        public Guid TokenID { get; set; }

        public byte[] SessionKey { get; set; }

        public string UserID { get; set; }
    }
}
