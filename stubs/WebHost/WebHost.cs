// Stand-in for the web server (IIS), which does not run here: hosts an ASP.NET application on a web
// folder through ApplicationHost and serves GET requests on 127.0.0.1 through HttpListener, handing
// each to HttpRuntime.ProcessRequest. Usage: mono WebHost.exe <web folder> <port>
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Velvetro.Stubs
{
    public class WebHost : MarshalByRefObject
    {
        /// <summary>Creates the ASP.NET application on the web folder; its bin/ must hold this exe.</summary>
        public static WebHost Create(string webFolder)
        {
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", Path.GetFullPath(webFolder));
        }

        /// <summary>Runs one GET request in the application and gives back what it wrote.</summary>
        public string Process(string page, string query, string cookie = null)
        {
            using (StringWriter output = new StringWriter())
            {
                HttpRuntime.ProcessRequest(new Request(page, query, cookie, output));
                return output.ToString();
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>A SimpleWorkerRequest that also hands on the request's Cookie header.</summary>
        private class Request : SimpleWorkerRequest
        {
            private readonly string cookie;

            public Request(string page, string query, string cookie, TextWriter output) : base(page, query, output)
            {
                this.cookie = cookie;
            }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? cookie : base.GetKnownRequestHeader(index);
            }
        }

        public static void Main(string[] args)
        {
            WebHost host = Create(args[0]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
            listener.Start();
            Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + args[1] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body;
                try
                {
                    string query = context.Request.Url.Query.TrimStart('?');
                    body = Encoding.UTF8.GetBytes(host.Process(context.Request.Url.AbsolutePath.TrimStart('/'), query, context.Request.Headers["Cookie"]));
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    body = Encoding.UTF8.GetBytes(ex.ToString());
                }
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
