using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Key;
using VALLATIA.Portable.Model.Message;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Model.Message.Write;
using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;
using VALLATIA.Portable.Serial.Connections;
using Xunit;

namespace VALLATIA.Tests
{
    public sealed class ToolTests : IClassFixture<DeviceStandIn>
    {
        private readonly DeviceStandIn device;

        public ToolTests(DeviceStandIn device)
        {
            this.device = device;
        }

        [Fact]
        public async Task ConnectingReadsTheIdentity()
        {
            var connection = new TcpConnection(device.Port);
            var tool = await LazyToolInfo.CreateAsync(ConnectionType.Bluetooth, connection, null);
            var info = Assert.IsType<Success<ToolInfoWithConnection>>(await tool.ToToolInfoAsync()).Value;
            connection.Close();

            Assert.Equal(DeviceType.BI884Mini, info.Type);
            Assert.Equal("12345678901", info.Serial);
            Assert.Equal("0A1B2C3D", info.Hwid);
            Assert.Equal("10.3", info.Version);
        }

        [Fact]
        public async Task AKeyHoldingFrameBytesIsWrittenAndReadBack()
        {
            var key = new H1(KeyType.Megamos10, new byte[] { 0x02, 0x03, 0x10, 0x06, 0x20, 0x03 });
            var connection = new TcpConnection(device.Port);
            var written = await connection.RoundtripResultAsync(key.GenerateP2());
            var read = await connection.RoundtripAsync(new P1(AntennaType.Both));
            connection.Close();

            Assert.IsType<Success<H2>>(written);
            Assert.Equal(key.Payload, File.ReadAllBytes(Path.Combine(device.State, "key.bin")));
            Assert.Equal(key.Payload, Assert.IsType<Success<H1>>(read).Value.Payload);
        }

        [Fact]
        public void AFrameWithABadChecksumIsRefused()
        {
            var frame = new H2(new byte[] { 1, 0x41 }).RawEscaped.ToArray();
            frame[3] = 0x42;

            var result = MessageFactory.FromEscapedData(frame.IsEscaped(), log: false);

            Assert.Equal(ErrorCode.InvalidMessage, Assert.IsType<Failed<Message>>(result).Code);
        }

        [Fact]
        public async Task AReplyOfTheWrongTypeFailsAsBusy()
        {
            var connection = new TcpConnection(device.Port);
            var result = await connection.RoundtripWithTimeoutAsync(new PCExpectingHT(), CancellationToken.None);
            connection.Close();

            Assert.Equal(ErrorCode.SerialBusy, Assert.IsType<Failed<HT>>(result).Code);
        }

        [Fact]
        public async Task ASilentToolTimesOut()
        {
            var connection = new SilentConnection { DeviceTypeTimeoutCoefficent = 0.1 };
            var result = await connection.RoundtripAsync(EmptyMessage.PC);

            Assert.Equal(ErrorCode.SerialTimeout, Assert.IsType<Failed<HC>>(result).Code);
        }

        [Fact]
        public void WriteFileUploadsTheFileInPieces()
        {
            var content = Enumerable.Range(0, 150).Select(i => (byte)(i * 7)).ToArray();
            var connection = new TcpConnection(device.Port);
            var result = connection.WriteFile(new FileInfo("fw.bin", content), 0, _ => { }, false);
            connection.Close();

            Assert.IsType<Success<int>>(result);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(device.State, "uploads", "fw.bin")));
        }

        /// <summary>
        /// A tool that takes every request and never answers.
        /// </summary>
        private sealed class SilentConnection : BufferedConnection
        {
            public override string Port => "silent";

            protected override bool IsOpen => true;

            protected override CancellableFallible<Unit> Open() => Unit.Instance;

            protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout)
            {
                Thread.Sleep(timeout);
                return 0;
            }

            protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout) => Unit.Instance;
        }

        /// <summary>
        /// Sends PC but waits for HT.
        /// </summary>
        private sealed class PCExpectingHT : IRoundtripMessage<HT>
        {
            public EscapedData RawEscaped => EmptyMessage.PC.RawEscaped;

            public byte[] RawUnescaped => EmptyMessage.PC.RawUnescaped;

            public MessageType? Type => MessageType.PC;
        }
    }
}
