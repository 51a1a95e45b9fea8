/*
 * Checks getPostUploadRequest.Post against a one-shot HttpListener on loopback. The server thread
 * records the query string, content type and body, then answers with a JSON FileGuid. The test
 * checks that the answer deserializes into FileUploadResponse and that the multipart form arrived
 * with its query string intact.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELSALIO.SupportCenter;
using SELSALIO.Utility;
using Xunit;

namespace LG_Support_Center.Tests
{
    public class UploadRequestTests
    {
        [Fact]
        public async Task PostSendsTheMultipartFormAndTheAnswerReadsAsFileUploadResponse()
        {
            // Binding to port 0 lets the OS choose a free port; the probe is stopped so that
            // HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string received = null, query = null, contentType = null;
            // The server handles exactly one request; as a background thread it cannot keep the
            // process alive if no request arrives.
            var server = new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                query = context.Request.Url.Query;
                contentType = context.Request.ContentType;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    received = reader.ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes("{\"FileGuid\":\"6f1c2e\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }) { IsBackground = true };
            server.Start();
            try
            {
                // The collection initializer adds one part with the form name "upfile" and a file
                // name, as the receiving end expects.
                var form = new MultipartFormDataContent
                {
                    { new ByteArrayContent(Encoding.ASCII.GetBytes("zip bytes")), "upfile", "[AES]PC01.zip" }
                };
                var request = new getPostUploadRequest("http://127.0.0.1:" + port + "/upload?ftp_send_id=a&ftp_send_pw=b");

                HttpResponseMessage response = await request.Post(form);
                var answer = JsonConvert.DeserializeObject<FileUploadResponse>(await response.Content.ReadAsStringAsync());

                Assert.True(response.IsSuccessStatusCode);
                Assert.Equal("6f1c2e", answer.FileGuid);
                // The credentials in the query string must reach the server unchanged.
                Assert.Equal("?ftp_send_id=a&ftp_send_pw=b", query);
                Assert.StartsWith("multipart/form-data", contentType);
                Assert.Contains("name=upfile", received);
                Assert.Contains("[AES]PC01.zip", received);
                Assert.Contains("zip bytes", received);
            }
            finally
            {
                // Stopping the listener also ends a GetContext call that is still waiting.
                listener.Stop();
            }
        }
    }
}
