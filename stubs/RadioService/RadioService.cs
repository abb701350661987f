// STAND-IN for the wireless service, the separate program that drives the radio hardware and
// can't be had here. It answers the service's protocol on 127.0.0.1 from a radios file of LIST
// lines (DeviceId, FriendlyName, Type, PowerSource, Status, IsLogicalDevice, tab-separated),
// which it reads on every request and rewrites after ENABLE, so that editing the file by hand
// stands in for a hardware switch. Lines starting with # are kept as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class RadioService
{
    const int DefaultPort = 47810;

    /// <summary>
    /// The statuses that a switch changes; radios in the others stay as they are.
    /// </summary>
    static readonly string[] Switchable = { "On", "Off", "DisabledDeviceManager", "DisabledMobilityCenter" };

    public static int Main(string[] args)
    {
        if (args.Length < 1 || args.Length > 2)
        {
            Console.Error.WriteLine("usage: RadioService <radios file> [port]");
            return 1;
        }
        int port = args.Length == 2 ? int.Parse(args[1]) : DefaultPort;
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("RadioService (stand-in) listening on 127.0.0.1:" + port + " with " + args[0]);
        Serve(listener, args[0]);
        return 0;
    }

    /// <summary>
    /// Answers one request a connection until the listener is stopped.
    /// </summary>
    public static void Serve(TcpListener listener, string radiosFile)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            using (client)
            {
                try
                {
                    Answer(client.GetStream(), radiosFile);
                }
                catch (Exception e)
                {
                    Console.WriteLine("failed: " + e.Message);
                }
            }
        }
    }

    static void Answer(NetworkStream stream, string radiosFile)
    {
        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
        StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n" };
        string request = reader.ReadLine() ?? "";
        List<string> lines = File.ReadAllLines(radiosFile).ToList();
        List<string[]> radios = lines.Where(IsRadio).Select(l => l.Split('\t')).ToList();

        string answer;
        if (request == "LIST")
        {
            foreach (string[] radio in radios)
            {
                writer.WriteLine(string.Join("\t", radio));
            }
            answer = "END";
        }
        else if (request == "VISIBLE")
        {
            answer = "OK";
        }
        else if (request.StartsWith("ENABLE ") && (request.EndsWith(" on") || request.EndsWith(" off")))
        {
            bool on = request.EndsWith(" on");
            string deviceId = request.Substring("ENABLE ".Length, request.LastIndexOf(' ') - "ENABLE ".Length);
            string[] named = radios.FirstOrDefault(r => r[0] == deviceId);
            if (named == null)
            {
                answer = "ERROR unknown device " + deviceId;
            }
            else
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (!IsRadio(lines[i]))
                    {
                        continue;
                    }
                    string[] radio = lines[i].Split('\t');
                    if (radio[3] == named[3] && Switchable.Contains(radio[4]))
                    {
                        radio[4] = on ? "On" : "Off";
                        lines[i] = string.Join("\t", radio);
                    }
                }
                File.WriteAllLines(radiosFile, lines);
                answer = "OK";
            }
        }
        else
        {
            answer = "ERROR unknown request";
        }
        writer.WriteLine(answer);
        writer.Flush();
        Console.WriteLine(request + " -> " + answer);
    }

    static bool IsRadio(string line)
    {
        return line.Trim().Length > 0 && !line.StartsWith("#");
    }
}
