using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Threading;

using PAProgramAccess;

using SyreZa;

namespace HardwareAccess
{
    /// <summary>
    /// Client of the wireless service, the separate program on this machine that drives the
    /// radios. Each request is one connection to 127.0.0.1 at the service port, answered in UTF-8
    /// lines: LIST gives one line a radio and END, ENABLE &lt;DeviceId&gt; on|off and VISIBLE give OK
    /// or ERROR &lt;text&gt;.
    /// </summary>
    public class Hardware
    {
        public enum ServicePort
        {
            Default = 47810
        }

        public delegate void AllRadioDevicesUpdatedEvent(List<Radio> radioDeviceList);
        /// <summary>
        /// Raised with all the radios on the dispatcher's thread, or on the calling or background
        /// thread when there is no dispatcher.
        /// </summary>
        public event AllRadioDevicesUpdatedEvent onAllRadioDevicesUpdated;

        private static Hardware instance_;

        private Dispatcher dispatcher_;
        private int port_;
        private int serviceTimeout_;
        private List<Radio> lastReported_;
        private readonly object reportLock_ = new object();

        private Hardware(Dispatcher dispatcher, int port, int serviceTimeout)
        {
            dispatcher_ = dispatcher;
            port_ = port;
            serviceTimeout_ = serviceTimeout;
        }

        /// <summary>
        /// Throws when the service does not answer; serviceTimeout is the milliseconds each
        /// request waits for its answer.
        /// </summary>
        public static Hardware Create(Dispatcher dispatcher, ServicePort port, int serviceTimeout)
        {
            Hardware hardware = new Hardware(dispatcher, (int)port, serviceTimeout);
            hardware.GetAllRadioDevices();

            instance_ = hardware;

            Thread thread = new Thread(new ThreadStart(hardware.AllRadioDevicesThread));
            thread.Name = "AllRadioDevicesThread";
            thread.IsBackground = true;
            thread.Start();

            return hardware;
        }

        public static Hardware Instance()
        {
            if (null == instance_)
            {
                throw new Exception("Hardware was not created. Hardware.Create() must be called first.");
            }
            return instance_;
        }

        /// <summary>
        /// Reports all the radios; false when the service cannot be asked.
        /// </summary>
        public bool UpdateData()
        {
            List<Radio> radios;
            try
            {
                radios = GetAllRadioDevices();
            }
            catch (Exception e)
            {
                Logger.WriteException("Hardware.UpdateData; the wireless service could not be asked for the radios", e);
                return false;
            }
            Report(radios, false);
            return true;
        }

        /// <summary>
        /// Throws when the service refuses or does not answer.
        /// </summary>
        public void EnableRadioDevice(string deviceId, bool enable)
        {
            Ask("ENABLE " + deviceId + (enable ? " on" : " off"));
            UpdateData();
        }

        public void ApplicationIsVisible()
        {
            Ask("VISIBLE");
        }

        /// <summary>
        /// Asks for the radios every second and reports them when they differ from the last
        /// report, so that a change made outside the program is seen.
        /// </summary>
        private void AllRadioDevicesThread()
        {
            while (true)
            {
                Thread.Sleep(1000);
                try
                {
                    Report(GetAllRadioDevices(), true);
                }
                catch (Exception e)
                {
                    Logger.WriteExceptionOnce(LoggerIds.EventId.ErrorGeneral, "Hardware.AllRadioDevicesThread; the wireless service could not be asked for the radios", e);
                }
            }
        }

        private void Report(List<Radio> radios, bool onlyWhenChanged)
        {
            if (dispatcher_ != null)
            {
                dispatcher_.Invoke(new Action<List<Radio>, bool>(ReportOnThisThread), radios, onlyWhenChanged);
            }
            else
            {
                ReportOnThisThread(radios, onlyWhenChanged);
            }
        }

        private void ReportOnThisThread(List<Radio> radios, bool onlyWhenChanged)
        {
            lock (reportLock_)
            {
                if (onlyWhenChanged && radios.IsIdenticalWith(lastReported_))
                {
                    return;
                }
                lastReported_ = radios;
                if (onAllRadioDevicesUpdated != null)
                {
                    onAllRadioDevicesUpdated(radios);
                }
            }
        }

        private List<Radio> GetAllRadioDevices()
        {
            List<Radio> radios = new List<Radio>();
            foreach (string line in Request("LIST"))
            {
                if (line == "END")
                {
                    return radios;
                }
                string[] fields = line.Split('\t');
                radios.Add(new Radio(
                    (RadioStatus)Enum.Parse(typeof(RadioStatus), fields[4]),
                    (RadioType)Enum.Parse(typeof(RadioType), fields[2]),
                    fields[0],
                    byte.Parse(fields[3]),
                    bool.Parse(fields[5]),
                    fields[1]));
            }
            throw new IOException("The wireless service's radio list has no END.");
        }

        private void Ask(string request)
        {
            List<string> answer = Request(request);
            if (answer.Count == 0 || answer[0] != "OK")
            {
                throw new IOException("The wireless service refused \"" + request + "\": " + (answer.Count == 0 ? "no answer" : answer[0]));
            }
        }

        private List<string> Request(string request)
        {
            using (TcpClient client = new TcpClient())
            {
                client.ReceiveTimeout = serviceTimeout_;
                client.SendTimeout = serviceTimeout_;
                client.Connect(IPAddress.Loopback, port_);

                NetworkStream stream = client.GetStream();
                byte[] bytes = new UTF8Encoding(false).GetBytes(request + "\n");
                stream.Write(bytes, 0, bytes.Length);

                List<string> lines = new List<string>();
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                }
                return lines;
            }
        }
    }
}
