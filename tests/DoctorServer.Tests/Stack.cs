using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DoctorServer.Controllers;
using Microsoft.Extensions.Options;
using StackExchange.Redis;
using Xunit;

namespace DoctorServer.Tests
{
    /// <summary>
    /// Starts what the tests need on this machine: the MongoDB stand-in (stubs/mongod) and
    /// redis-server on the ports the service's shipped App.config names, and the built service
    /// under mono-service on demand. Everything it started is stopped on dispose.
    /// </summary>
    public sealed class Stack : IDisposable
    {
        public const string Mongo = "mongodb://127.0.0.1:27017";
        public const string Redis = "127.0.0.1:6379";
        public static readonly string Root = FindRoot();
        public static readonly string ServiceDir = Path.Combine(Root, "DoctorServer.ProcessWebHookQueue", "bin",
#if DEBUG
            "Debug",
#else
            "Release",
#endif
            "net48");
        public static readonly string LockFile = Path.Combine(ServiceDir, "service.lock");
        /// <summary>The channel and database of the service's shipped config, which the service tests use.</summary>
        public static readonly string Channel = ServiceSetting("RedisChannelString"), ServiceDatabase = ServiceSetting("MongoDatabase");

        private readonly Process mongod, redis;
        private ConnectionMultiplexer redisClient;

        public Stack()
        {
            if (!PortOpen(27017)) mongod = Run("node", $"{Path.Combine(Root, "stubs", "mongod", "server.js")} 27017", Root);
            if (!PortOpen(6379)) redis = Run("redis-server", "--port 6379 --save \"\" --appendonly no", Root);
            WaitUntil(() => PortOpen(27017) && PortOpen(6379), "MongoDB stand-in and Redis did not start");
            PubSubLogProvider.Subscribe(Redis, Channel);
            WaitUntil(() => Subscribers() >= 1, "PubSubLogProvider did not subscribe");
        }

        public static IOptions<AppSettings> Settings(string database) =>
            Options.Create(new AppSettings { MongoConnectionString = Mongo, MongoDatabase = database });

        public long Subscribers()
        {
            redisClient ??= ConnectionMultiplexer.Connect(Redis);
            var reply = (RedisResult[])redisClient.GetServer(Redis).Execute("PUBSUB", "NUMSUB", Channel);
            return (long)reply[1];
        }

        /// <summary>True while mono-service's lock names a live process.</summary>
        public bool ServiceRunning => File.Exists(LockFile) && Directory.Exists("/proc/" + File.ReadAllText(LockFile).Trim());

        /// <summary>Starts the service as its README says, and waits until it listens on its channel.</summary>
        public void StartService()
        {
            if (ServiceRunning) return;
            File.Delete(LockFile); // a lock left by a killed run would make mono-service exit at once
            long before = Subscribers();
            var start = new ProcessStartInfo("mono-service", $"-d:{ServiceDir} -l:{LockFile} DoctorServer.ProcessWebHookQueue.exe")
            {
                WorkingDirectory = ServiceDir,
                UseShellExecute = false,
            };
            start.Environment["MONO_IOMAP"] = "all";
            Process.Start(start).WaitForExit();
            WaitUntil(() => Subscribers() > before, "the service did not subscribe to " + Channel, 60);
            // mono-service handles SIGTERM only once OnStart has returned; the subscription is made
            // inside OnStart.
            Thread.Sleep(2000);
        }

        /// <summary>Sends SIGTERM as the README says, and waits until mono-service removes its lock.</summary>
        public void StopService()
        {
            if (!ServiceRunning) return;
            long before = Subscribers();
            Process.Start("kill", "-TERM " + File.ReadAllText(LockFile).Trim()).WaitForExit();
            WaitUntil(() => !File.Exists(LockFile) && Subscribers() < before, "the service did not stop", 30);
        }

        public void Dispose()
        {
            StopService();
            foreach (var p in new[] { mongod, redis }.Where(p => p != null))
            {
                p.Kill(true);
                p.WaitForExit();
            }
        }

        public static void WaitUntil(Func<bool> done, string what, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > until) throw new TimeoutException(what);
                Thread.Sleep(100);
            }
        }

        private static Process Run(string file, string args, string dir) =>
            Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });

        private static bool PortOpen(int port)
        {
            try { using var c = new TcpClient("127.0.0.1", port); return true; }
            catch (SocketException) { return false; }
        }

        private static string ServiceSetting(string key) =>
            System.Xml.Linq.XDocument.Load(Path.Combine(ServiceDir, "DoctorServer.ProcessWebHookQueue.exe.config"))
                .Descendants("add").First(e => (string)e.Attribute("key") == key).Attribute("value").Value;

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "DoctorServer.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    [CollectionDefinition("stack")]
    public class StackCollection : ICollectionFixture<Stack> { }

    /// <summary>
    /// An HTTP endpoint on this machine standing for a webhook's receiver (HIS, PACS, LIS, the
    /// notification pusher). It records each request and answers with Reply.
    /// </summary>
    public sealed class Receiver : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly ConcurrentQueue<(string Path, string ApiKey, string Body)> Requests = new();
        public Func<string, string> Reply = body => "{}";
        public string Url { get; }

        public Receiver(int port = 0)
        {
            if (port == 0)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Requests.Enqueue((context.Request.Url.AbsolutePath, context.Request.Headers["ApiKey"], body));
                byte[] reply = Encoding.UTF8.GetBytes(Reply(body));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        public (string Path, string ApiKey, string Body)[] WaitFor(int count, int seconds = 20)
        {
            Stack.WaitUntil(() => Requests.Count >= count, $"expected {count} webhook request(s), got {Requests.Count}", seconds);
            return Requests.ToArray();
        }

        public void Dispose() => listener.Close();
    }
}
