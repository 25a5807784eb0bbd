/*
 * Presents a named serial port as a buffered connection and forwards its reads, writes, flushes
 * and file writes to the static Controller, which performs them in the serial AppDomain. Open does
 * nothing and IsOpen is always true, because this object keeps no port state of its own.
 */
using System;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.PC.SerialDomains.App
{
   public sealed class PCSerialPort : BufferedConnection
   {
      /// <summary>Constructor to read and write to a given port.</summary>
      /// <param name="port">The name of the port to operate on.</param>
      public PCSerialPort(string port)
         : base(1)
      {
         this.Port = port;
      }

      /// <summary>The port this is connected to.</summary>
      public override string Port { get; }

      protected override bool IsOpen => true;

      /// <summary>Closes the connection.</summary>
      /// <returns>Success - The connection was successfully closed</returns>
      public override CancellableFallible<Unit> Close()
      {
         // Closing rebuilds the whole serial domain, which closes ports in the old domain and
         // unloads it. This affects every other PCSerialPort as well, not just this one.
         Controller.RegenSerialDomain();
         return Unit.Default;
      }

      public override string ToString()
      {
         return Port;
      }

      public override CancellableFallible<int> WriteFile(
         VALLATIA.Portable.Model.ToolUpdate.FileInfo file,
         int number,
         Action<int> update,
         bool log)
      {
         return Controller.WriteFile(Port, file, number, update, log);
      }

      protected override CancellableFallible<Unit> OnFlush()
      {
         return Controller.Flush(Port);
      }

      protected override CancellableFallible<Unit> Open()
      {
         return Unit.Default;
      }

      protected override CancellableFallible<int> Read(byte[] buffer, int offset, int count, int timeout)
      {
         return Controller.Read(Port, buffer, offset, count, timeout);
      }
      protected override CancellableFallible<Unit> Write(byte[] buffer, int offset, int count, int timeout)
      {
         // The controller reports a byte count, but this override returns only success or failure,
         // so the count is dropped.
         return Controller.Write(Port, buffer, offset, count, timeout).Select(_ => Unit.Default);
      }
   }
}
