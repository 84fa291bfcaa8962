/*
 * Base HTTP client for a JSON REST API. Derived classes call the protected request helpers, which
 * all build a request through CreateRequest, optionally write a JSON body, and turn the reply into
 * a result entity through GetResponse. Every request carries the tokenId header, the bearer token
 * when one is set, and a cookie container shared by all requests of one instance, so server
 * cookies persist between calls. When SessionKey is present, SessionEncrypt and SessionDecrypt
 * apply AES to payload values; without it they pass data through unchanged.
 */
using System;
using System.IO;
using DPSCli.ApiWrapper.Enums;
using DPSCli.ApiWrapper.Models.Results;
using Daldevel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net;
using System.Text;

namespace Daldevel.Server.ApiWrapper
{
    public class RestClient
    {
        public RestClient(string baseAddress, Guid tokenId)
        {
            TokenId = tokenId;
            Cookie = new CookieContainer();

            BaseAddress = baseAddress.TrimEnd('/');

            if (!BaseAddress.ToUpper().EndsWith("/API"))
            {
                BaseAddress += "/api";
            }
        }

        protected const string Accept = "application/json";
        /// <summary>
        /// Every request is sent with this content type, including the raw byte uploads from
        /// PostRawData.
        /// </summary>
        protected const string Content = "text/json";
        protected const string DELETE = "DELETE";
        protected const string GET = "GET";
        protected const string POST = "POST";
        protected const string PUT = "PUT";
        protected const string PATCH = "PATCH";

        /// <summary>
        /// Sent verbatim as the Authorization header; no scheme prefix is added here.
        /// </summary>
        public string BearerToken { get; set; }
        /// <summary>
        /// A null or empty key turns session encryption off.
        /// </summary>
        public byte[] SessionKey { get; set; }

        protected readonly string BaseAddress;
        protected readonly CookieContainer Cookie;

        internal Guid TokenId { get; set; }

        /// <summary>
        /// A new settings instance is built on each access. Bodies go out camel-cased, and null and
        /// default-valued properties are left out, so a field holding 0 or false is not sent at
        /// all.
        /// </summary>
        protected static JsonSerializerSettings JsonSerializerSettings
        {
            get
            {
                return new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    NullValueHandling = NullValueHandling.Ignore
                };
            }
            
        }

        /// <summary>
        /// Without a session key the bytes come back as given, so the result may be plaintext that
        /// was never encrypted.
        /// </summary>
        public byte[] SessionDecrypt(byte[] cipherData)
        {
            if (!HasSessionKey())
                return cipherData;

            return EncryptionUtils.AesWithIVDecrypt(cipherData, SessionKey);
        }

        public byte[] SessionEncrypt(byte[] plainData)
        {
            if (!HasSessionKey())
                return plainData;

            return EncryptionUtils.AesWithIVEncrypt(plainData, SessionKey);
        }

        /// <summary>
        /// Handles every typed reply. A missing body becomes an Error result carrying the HTTP
        /// status text. A body containing 'Unexpected exception' is raised as a WebException. A
        /// body that is not valid JSON is read as a redirect to login. Non-success status codes
        /// make request.GetResponse throw a WebException before any of this runs.
        /// </summary>
        protected static T GetResponse<T>(HttpWebRequest request) where T : BaseResultEntity, new()
        {
            using (var webResponse = (HttpWebResponse)request.GetResponse())
            {
                var stream = webResponse.GetResponseStream();
                if (stream == null) return new T { Result = SaveResult.Error, ErrorMessage = webResponse.StatusDescription };

                var content = ReadResponse(stream);
                if (content != null && content.Contains("Unexpected exception"))
                    throw new WebException("Unexpected exception");

                try
                {
                    return JsonConvert.DeserializeObject<T>(content);
                }
                catch (JsonReaderException)
                {
                    // Bad response, invalid BearerTokenId
                    return new T { Result = SaveResult.WebApiRedirectToLogin };
                }
            }
        }

        /// <summary>
        /// Every helper builds its request here. SetRequestHeaders runs after the standard headers
        /// are set, so an override sees them and can add more. DefaultCredentials lets the server
        /// ask for the current user's integrated credentials.
        /// </summary>
        protected HttpWebRequest CreateRequest(string apiUrl, string verb)
        {
            apiUrl = FormatUrl(apiUrl);
            var request = (HttpWebRequest)WebRequest.Create(apiUrl);
            request.ContentType = Content;
            request.Accept = Accept;
            request.Method = verb;
            // TokenId is always sent, whatever value it holds.
            request.Headers.Add("tokenId", TokenId.ToString());

            // Add the Authorization header if there is a bearer token
            if (!string.IsNullOrWhiteSpace(BearerToken))
                request.Headers.Add("Authorization", BearerToken);

            SetRequestHeaders(request);

            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.CookieContainer = Cookie;
            request.Credentials = CredentialCache.DefaultCredentials;

            return request;
        }

        protected DeleteInfoEntity DeleteRequest(string apiUrl)
        {
            var request = CreateRequest(apiUrl, DELETE);

            return GetResponse<DeleteInfoEntity>(request);
        }

        protected string FormatUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return BaseAddress;

            url = url.TrimEnd('/');

            if (!url.StartsWith("/")) url = "/" + url;

            return BaseAddress + url;
        }

        /// <summary>
        /// POST whose reply carries a single data item of type K; T is only the type of the request
        /// body.
        /// </summary>
        protected InfoDataEntity<K> GetInfoDataFromBodyRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            HttpWebRequest request = CreateRequest(apiUrl, POST);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(postObject, streamWriter);

            return GetResponse<InfoDataEntity<K>>(request);
        }

        protected InfoDataEntity<T> GetInfoDataRequest<T>(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);

            return GetResponse<InfoDataEntity<T>>(request);
        }

        protected InfoMultipleDataEntity<T> GetInfoMultipleDataRequest<T>(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);

            return GetResponse<InfoMultipleDataEntity<T>>(request);
        }

        /// <summary>
        /// Same as GetInfoDataFromBodyRequest, but the reply carries a collection of K.
        /// </summary>
        protected InfoMultipleDataEntity<K> GetInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            HttpWebRequest request = CreateRequest(apiUrl, POST);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(postObject, streamWriter);

            return GetResponse<InfoMultipleDataEntity<K>>(request);
        }

        /// <summary>
        /// Returns the body bytes unparsed and bypasses GetResponse, so neither the JSON check nor
        /// the 'Unexpected exception' check applies. Returns null when the response has no stream.
        /// </summary>
        protected byte[] GetRawData(string apiUrl)
        {
            var request = CreateRequest(apiUrl, GET);

            using (var webResponse = (HttpWebResponse)request.GetResponse())
            {
                return ReadCompleteStream(webResponse.GetResponseStream());
            }
        }

        /// <summary>
        /// Copies in 16 KB chunks until Read returns 0, so streams without a known length work.
        /// </summary>
        private static byte[] ReadCompleteStream(Stream input)
        {
            if (input == null)
            {
                return null;
            }

            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Null content is sent as an empty body. The filename goes into Content-Disposition
        /// unquoted.
        /// </summary>
        protected T PostRawData<T>(string apiUrl, byte[] content, string fileName = null) where T : SaveInfoEntity, new()
        {
            if (content == null)
            {
                content = new byte[] { };
            }

            var request = CreateRequest(apiUrl, POST);

            if (!string.IsNullOrEmpty(fileName))
                request.Headers.Add("Content-Disposition", $"inline; filename={fileName}");

            // BinaryWriter.Write(byte[]) writes only the bytes, with no length prefix.
            using (var streamWriter = new BinaryWriter(request.GetRequestStream()))
            {
                streamWriter.Write(content);
            }

            return GetResponse<T>(request);
        }

        /// <summary>
        /// Overloads without a body still open the request stream and pass null to
        /// PrepareBodyObject, which writes nothing, so the request goes out with an empty body.
        /// </summary>
        protected SaveInfoEntity PostRequest(string apiUrl)
        {
            return PostRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        protected SaveInfoEntity PostRequest<T>(string apiUrl, T postObject) where T : class
        {
            return PostRequest<T, SaveInfoEntity>(apiUrl, postObject);
        }

        protected U PostRequest<T, U>(string apiUrl, T postObject) where T : class where U : SaveInfoEntity, new()
        {
            HttpWebRequest request = CreateRequest(apiUrl, POST);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(postObject, streamWriter);

            return GetResponse<U>(request);
        }

        protected InfoMultipleDataEntity<K> PutInfoMultipleFromBodyDataRequest<T, K>(string apiUrl, T postObject) where T : class
        {
            HttpWebRequest request = CreateRequest(apiUrl, PUT);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(postObject, streamWriter);

            return GetResponse<InfoMultipleDataEntity<K>>(request);
        }

        protected SaveInfoEntity PutRequest(string apiUrl)
        {
            return PutRequest<object, SaveInfoEntity>(apiUrl, null);
        }

        protected SaveInfoEntity PutRequest<T>(string apiUrl, T putObject) where T : class
        {
            return PutRequest<T, SaveInfoEntity>(apiUrl, putObject);
        }

        protected U PutRequest<T, U>(string apiUrl, T putObject) where T : class where U : SaveInfoEntity, new()
        {
            HttpWebRequest request = CreateRequest(apiUrl, PUT);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(putObject, streamWriter);

            return GetResponse<U>(request);
        }

        /// <summary>
        /// Unlike the other helpers this returns the raw HttpWebResponse, which the caller must
        /// inspect and dispose.
        /// </summary>
        protected HttpWebResponse PatchRequest<T>(string apiUrl, T putObject) where T : class
        {
            HttpWebRequest request = CreateRequest(apiUrl, PATCH);

            // Write the json payload
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                PrepareBodyObject(putObject, streamWriter);

            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Session-encrypted strings travel as hex: the text is hex-decoded, decrypted, then read
        /// as UTF-8. Null or empty input is returned unchanged.
        /// </summary>
        protected string SessionDecrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;

            var cipherData = StringUtils.HexStringToByteArray(cipherText);

            var plainData = SessionDecrypt(cipherData);

            return Encoding.UTF8.GetString(plainData);
        }

        /// <summary>
        /// Reverse of the string SessionDecrypt: UTF-8 bytes, then encryption, then hex. Null stays
        /// null.
        /// </summary>
        protected string SessionEncrypt(string plainText)
        {
            if (plainText == null)
                return null;

            var plainData = Encoding.UTF8.GetBytes(plainText);

            var cipherData = SessionEncrypt(plainData);

            return StringUtils.ByteArrayToHexString(cipherData);
        }

        private static string ReadResponse(Stream stream)
        {
            string responseFromServer;

            // Get the stream containing content returned by the server.
            using (var streamReader = new StreamReader(stream))
            {
                // Read the content.
                responseFromServer = streamReader.ReadToEnd();
            }
            return responseFromServer;
        }

        /// <summary>
        /// Closing the writer here also closes the request stream. The caller's using block then
        /// disposes an already closed writer, which does nothing.
        /// </summary>
        private static void PrepareBodyObject<T>(T bodyObject, StreamWriter streamWriter) where T : class
        {
            if (bodyObject == null)
                return;

            var json = JsonConvert.SerializeObject(bodyObject, JsonSerializerSettings);

            streamWriter.Write(json);
            streamWriter.Flush();
            streamWriter.Close();
        }

        private bool HasSessionKey()
        {
            return SessionKey != null && SessionKey.Length > 0;
        }

        /// <summary>
        /// Hook for derived clients to add request headers; it does nothing by default.
        /// </summary>
        protected virtual void SetRequestHeaders(HttpWebRequest webRequest)
        {
        }
    }
}
