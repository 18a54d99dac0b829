/*
 * Stand-in support: a small HTTP server on HttpListener that hands each request to Handle on its
 * own thread and answers 500 with the error text when Handle throws.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandIns
{
    public abstract class HttpStandIn
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <param name="prefix">e.g. "http://w.qq.com:80/" or "http://127.0.0.1:8080/"</param>
        protected HttpStandIn(string prefix)
        {
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        protected abstract void Handle(HttpListenerContext context);

        private void Answer(HttpListenerContext context)
        {
            try
            {
                Handle(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
                Write(context, ex.Message);
            }
        }

        protected static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected static void Write(HttpListenerContext context, string text)
        {
            Write(context, Encoding.UTF8.GetBytes(text));
        }

        protected static void Write(HttpListenerContext context, byte[] data)
        {
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
