using System;
using System.Net;
using System.Threading;

/// <summary>
/// A small HTTP server on 127.0.0.1 that a test starts to stand in for one of the game's servers:
/// each request is answered with the bytes its handler gives, or Not Found when it gives none.
/// </summary>
public sealed class LocalServer : IDisposable
{
    static int sNextPort = 18700 + Environment.ProcessId % 500 * 2;

    readonly HttpListener mListener = new HttpListener();

    public string Url { get; }

    public LocalServer(Func<HttpListenerRequest, byte[]> handler)
    {
        Url = "http://127.0.0.1:" + Interlocked.Increment(ref sNextPort);
        mListener.Prefixes.Add(Url + "/");
        mListener.Start();
        new Thread(() =>
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try { context = mListener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                byte[] body = handler(context.Request);
                if (body == null) context.Response.StatusCode = 404;
                else context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        mListener.Stop();
    }
}
