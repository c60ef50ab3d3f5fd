// A web server on 127.0.0.1 for the tests that go online.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>A web server on 127.0.0.1: serves Files by path (a 404 page otherwise) and keeps the paths asked.</summary>
public sealed class Loopback : IDisposable
{
    public readonly Dictionary<string, string> Files = new();
    public readonly List<string> Asked = new();
    public readonly string Address;
    readonly HttpListener listener = new();

    public Loopback()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Address);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                string path = context.Request.Url.AbsolutePath;
                lock (Asked) Asked.Add(path);
                context.Response.StatusCode = Files.TryGetValue(path, out var text) ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(text ?? "Not found"));
                context.Response.Close();
            }
        });
    }

    public void Dispose() => listener.Close();
}
