/*
 * Finds a usable server port and opens the TCP connection the relay uses. ConnectAsync first
 * probes each configured TCP port, then each WebSocket port, and pairs the two lists; from the
 * pair it opens a fresh client to the first open TCP port. Each probe connects with a two-second
 * send and receive timeout and is closed at once. A refused connection reports ServerDown and ends
 * that scan, and an empty list reports the scan's own error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Either;
using VALLATIA.Portable.Log;
using Java.Net;
using Java.Lang;

namespace VALLATIA.Droid.Controller
{
	static class PortScanner
	{
	    internal enum PortScanError
	    {
	        ServerDown = 0,
	        NoUsableTcpPort = 1,
	        NoUsableWebSocketsPort = 2
	    }

	    private static string Server => ServerSettings.EllazaUSBPassthrough;
	    /// <summary>
	    /// Milliseconds, used as both the send and the receive timeout of each probe client.
	    /// </summary>
	    private const int Timeout = 2000;
	    
	    private static int[] TcpPorts => ServerSettings.EllazaUSBPassthroughTcpPorts;
	    private static int[] WebSocketsPorts => ServerSettings.EllazaUSBPassthroughWebSocketsPorts;

	    public static AsyncFlow<PortScanError, TcpClient> ConnectAsync(CancellationToken token)
	    {
	        // Only the head of the TCP list is connected to; the WebSocket ports found are not
	        // used here.
	        return CheckPorts(token).Select(tuple => TryConnect(tuple.Item1.Head, token));
	    }

	    private static AsyncFlow<PortScanError, (NonEmptyList<int> TcpPorts, NonEmptyList<int> WebSocketPorts)>
	        CheckPorts(CancellationToken token)
	    {
	        var tcpOpen = CheckPorts(TcpPorts, PortScanError.NoUsableTcpPort);

	        return tcpOpen.SelectMany(open => CheckPorts(WebSocketsPorts, PortScanError.NoUsableWebSocketsPort), (tcp, ws) => (tcp, ws));

	        AsyncFlow<PortScanError, NonEmptyList<int>> CheckPorts(IEnumerable<int> ports, PortScanError ifEmpty)
	        {
	            return (AsyncFlow<PortScanError, NonEmptyList<int>>)CheckPortsNoAsync();

	            async Task<Either<PortScanError, NonEmptyList<int>>> CheckPortsNoAsync()
	            {
	                var open = new List<int>();
    
	                foreach (var port in ports)
	                {
	                    try
	                    {
	                        // OperationCanceledException is not a Java exception, so none of the
	                        // catches below take it and it leaves the scan.
	                        if (token.IsCancellationRequested) throw new OperationCanceledException();

	                        try
	                        {
	                            (await TryConnect(port, token)).Close();
	                        }
	                        catch (SocketTimeoutException)
	                        {
	                            // Device is NOT communicating with the ELM on his Bluetooth dongle.
	                            // It may be caused by a slowdown of the Bluetooth connection.
	                            // Retry after 1 second

	                            await Task.Delay(1000, token);

	                            Logger.D($"Trying a second connection to port {port}...");

	                            (await TryConnect(port, token)).Close();
	                        }

	                        // Reached only when the first probe or its retry connected.
	                        open.Add(port);
	                    }
	                    catch (SocketTimeoutException e)
	                    {
	                        // A timeout on the retry lands here as well: the port is logged and
	                        // skipped.
	                        Logger.E(e);
	                    }
	                    catch (UnknownHostException e)
	                    {
	                        Logger.E(e);
	                    }
	                    catch (ConnectException e)
	                    {
	                        Logger.E(e);

	                        // Unlike the other errors, a refusal ends the whole scan at once with
	                        // ServerDown and drops ports already found.
	                        return PortScanError.ServerDown;
	                    }
	                    catch (Java.Lang.Exception e)
	                    {
	                        // may be just a ECONNREFUSED
	                        Logger.E(e);
	                    }
	                }

	                // With ports 1, 2 and 3 where only 2 and 3 are open, the result has head 2 and
	                // tail [3]; with none open it is ifEmpty.
	                return open.Count == 0 ? ifEmpty : new NonEmptyList<int>(open[0], open.Skip(1));
	            }
	        }
	    }

	    private static async Task<TcpClient> TryConnect(int port, CancellationToken token)
	    {
	        // The timeouts are set before connecting; OBDConnector later sets ReceiveTimeout back
	        // to zero on the client it relays through.
	        var client = new TcpClient {ReceiveTimeout = PortScanner.Timeout, SendTimeout = PortScanner.Timeout};

	        // The Dispose callback is passed to WithCancellation along with the token, which gives
	        // a cancelled connect a way to release the client.
	        await Agent<object, OBDConnector.Model>.WithCancellation(() => client.ConnectAsync(PortScanner.Server, port), () => client.Dispose(), token);

	        Logger.D($"Port [{port}] is open");

	        return client;
	    }
	}
}
