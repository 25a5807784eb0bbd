// Stand-in for the key-cloning tool (the device itself): answers the serial protocol through the core's own message code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.Crack;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.Message.Update;
using VALLATIA.Portable.Model.Message.Write;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Stubs.Device
{
    /// <summary>
    /// Device.exe --state DIR [--pty PATH] [--tcp PORT] [--type BI884-MINI] [--serial 12345678901]
    ///            [--hwid 0A1B2C3D] [--version 10.3] [--battery Full]
    /// Serves a pty end (made by socat) and/or a loopback TCP port (the Bluetooth stand-in's way in).
    /// The state folder holds what a run can read back: key.bin (the key: type byte, then data),
    /// leds.bin (the last PL payload), disk-enabled (after PK), uploads/NAME (each file received).
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
                options[args[i].TrimStart('-')] = args[i + 1];
            if (!options.TryGetValue("state", out var state))
            {
                Console.Error.WriteLine("usage: Device.exe --state DIR [--pty PATH] [--tcp PORT] [--type T] [--serial S] [--hwid H] [--version V] [--battery B]");
                return 2;
            }
            string Option(string name, string fallback) => options.TryGetValue(name, out var value) ? value : fallback;
            var tool = new Tool(state,
                DeviceType.FromServerString(Option("type", "BI884-MINI")) ?? throw new ArgumentException("unknown --type"),
                Option("serial", "12345678901"), Option("hwid", "0A1B2C3D"), Option("version", "10.3"),
                (BatteryState)Enum.Parse(typeof(BatteryState), Option("battery", "Full")));
            var threads = new List<Thread>();
            if (options.TryGetValue("pty", out var pty))
                threads.Add(Start(() => tool.Serve(new FileStream(pty, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))));
            if (options.TryGetValue("tcp", out var port))
            {
                var listener = new TcpListener(IPAddress.Loopback, int.Parse(port, CultureInfo.InvariantCulture));
                listener.Start();
                threads.Add(Start(() =>
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        Start(() =>
                        {
                            using (client)
                                tool.Serve(client.GetStream());
                        });
                    }
                }));
            }
            Console.WriteLine("ready");
            threads.ForEach(t => t.Join());
            return 0;
        }

        private static Thread Start(Action action)
        {
            var thread = new Thread(() => action()) { IsBackground = true };
            thread.Start();
            return thread;
        }
    }

    internal sealed class Tool
    {
        private readonly string state;
        private readonly DeviceType type;
        private readonly string serial;
        private readonly string hwid;
        private readonly string version;
        private readonly BatteryState battery;
        private readonly object gate = new object();
        private string uploadName;
        private int uploadLength;
        private byte uploadCounter;
        private MemoryStream upload;

        public Tool(string state, DeviceType type, string serial, string hwid, string version, BatteryState battery)
        {
            this.state = state;
            this.type = type;
            this.serial = serial;
            this.hwid = hwid;
            this.version = version;
            this.battery = battery;
            Directory.CreateDirectory(Path.Combine(state, "uploads"));
        }

        private string KeyFile => Path.Combine(state, "key.bin");

        /// <summary>
        /// Reads frames up to each ETX and writes one reply to each, until the stream ends.
        /// </summary>
        public void Serve(Stream stream)
        {
            var frame = new List<byte>();
            var one = new byte[1];
            try
            {
                while (stream.Read(one, 0, 1) == 1)
                {
                    if (frame.Count == 0 && one[0] != Message.STX)
                        continue;
                    frame.Add(one[0]);
                    if (one[0] != Message.ETX)
                        continue;
                    byte[] reply;
                    lock (gate)
                        reply = Answer(frame.ToArray()).RawEscaped.ToArray();
                    frame.Clear();
                    stream.Write(reply, 0, reply.Length);
                    stream.Flush();
                }
            }
            catch (IOException e)
            {
                Console.Error.WriteLine("connection ended: " + e.Message);
            }
        }

        private IMessage Answer(byte[] frame)
        {
            var parsed = MessageFactory.FromEscapedData(frame.IsEscaped(), log: false);
            if (parsed is Failed<Message> failed)
                return new Nack(failed.Error.StartsWith("Checksum", StringComparison.Ordinal) ? 'C' : 'F');
            var message = ((Success<Message>)parsed).Value;
            Console.WriteLine("<- " + message);
            switch (message.Type)
            {
                case MessageType.PC:
                    return new HC(serial, hwid);
                case MessageType.PT:
                    return new HT(type, version);
                case MessageType.PB:
                    return new HB(battery);
                case MessageType.PL:
                    File.WriteAllBytes(Path.Combine(state, "leds.bin"), message.Payload);
                    return HL.Success;
                case MessageType.PK:
                    File.WriteAllText(Path.Combine(state, "disk-enabled"), "");
                    return new HK(new byte[] { 1 });
                case MessageType.P1:
                    return new H1(File.Exists(KeyFile) ? File.ReadAllBytes(KeyFile) : new[] { (byte)KeyType.Invalid });
                case MessageType.P2:
                case MessageType.P9:
                case MessageType.PA:
                    File.WriteAllBytes(KeyFile, message.Payload);
                    return new H2(new byte[] { 1 });
                case MessageType.P5:
                case MessageType.PW:
                    return new H5(new byte[] { 1 });
                case MessageType.P6:
                    return new H9(new byte[] { 1 }.Concat(File.Exists(KeyFile) ? File.ReadAllBytes(KeyFile) : new byte[0]).ToArray());
                case MessageType.UI:
                    var ui = (UI)message;
                    uploadName = Path.GetFileName(ui.Name);
                    uploadLength = ui.Length;
                    uploadCounter = 1;
                    upload = new MemoryStream();
                    return ACK.Instance;
                case MessageType.UD:
                case MessageType.UE:
                    var counter = message.Payload[0];
                    if (upload == null || counter != uploadCounter)
                        return new Nack('S');
                    upload.Write(message.Payload, 1, message.Payload.Length - 1);
                    uploadCounter++;
                    if (message.Type == MessageType.UD)
                        return ACK.Instance;
                    var received = upload.ToArray();
                    upload = null;
                    if (received.Length != uploadLength)
                        return new Nack('L');
                    File.WriteAllBytes(Path.Combine(state, "uploads", uploadName), received);
                    return ACK.Instance;
                default:
                    return new Nack('U');
            }
        }
    }
}
