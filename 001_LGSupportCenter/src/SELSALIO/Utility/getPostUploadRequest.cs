using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SELSALIO.Utility
{
    /// <summary>
    /// Posts a log archive to the upload server. The server is reached by https (443) by default;
    /// Windows before 8 (6.2) lacks TLS 1.2 by default, so there an https address is sent by
    /// http (80) instead.
    /// </summary>
    class getPostUploadRequest
    {
        private static readonly Version TLS12_DEFAULT_OS_VERSION = new Version(6, 2);

        private readonly Uri uri;

        public getPostUploadRequest(string serverPath)
        {
            UriBuilder builder = new UriBuilder(serverPath);
            if (builder.Scheme == Uri.UriSchemeHttps
                && Environment.OSVersion.Platform == PlatformID.Win32NT
                && Environment.OSVersion.Version < TLS12_DEFAULT_OS_VERSION)
            {
                builder.Scheme = Uri.UriSchemeHttp;
                builder.Port = 80;
            }
            uri = builder.Uri;
        }

        public async Task<HttpResponseMessage> Post(HttpContent content)
        {
            if (uri.Scheme == Uri.UriSchemeHttps)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            using (HttpClient client = new HttpClient())
            {
                return await client.PostAsync(uri, content);
            }
        }
    }
}
