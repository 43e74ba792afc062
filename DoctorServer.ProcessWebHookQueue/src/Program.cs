/*
 * Configures log4net from an XML file beside the executable, logs the start time, then runs
 * ServiceProcessWebHookQueue as a Windows service until it stops.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using System.Xml;


namespace DoctorServer.ProcessWebHookQueue
{
    class Program
    {
        static private readonly ILog log = LogManager.GetLogger(typeof(Program));

        static void Main(string[] args)
        {
            XmlDocument log4netConfig = new XmlDocument();
            log4netConfig.Load(File.OpenRead(AppContext.BaseDirectory + "\\log4netConfig.xml"));
            // Configuration must finish before the first log call below, or that message has no
            // configured output.
            log4net.Config.XmlConfigurator.Configure(LogManager.CreateRepository(Assembly.GetEntryAssembly(), typeof(log4net.Repository.Hierarchy.Hierarchy)), log4netConfig["log4net"]);

            log.Info("ProcessWebHookQueue Main: " + DateTime.Now.ToString());
            using (var service = new ServiceProcessWebHookQueue())
            {
                // Run blocks until the service stops; the using block then disposes it.
                System.ServiceProcess.ServiceBase.Run(service);
            }
        }
    }
}
