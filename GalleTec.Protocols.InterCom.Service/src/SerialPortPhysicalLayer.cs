/*
 * Drives a serial port as the stack's physical layer. Start opens the port and launches a
 * background reader thread, which raises ByteReceived for each byte until the port is closed or
 * the field is cleared. Stop clears the shared port field before closing it, and the reader uses
 * that null field to tell a normal shutdown from a read failure. Writes go straight to the port,
 * and failures are logged rather than thrown. IsOccupied reports recent non-zero traffic, based on
 * when the reader last saw a non-zero byte.
 */
using System;
using System.Linq;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Physical;
using Logger = NLog.Logger;

namespace GalleTec.Protocols.InterCom.Service
{
    using System.IO.Ports;
    using System.Threading;

    using GalleTec.Utility.Logging;

    public class SerialPortPhysicalLayer : IPhysicalLayer
    {
        private static readonly Logger Logger = LogHelper.GetLogger<SerialPortPhysicalLayer>();

        private readonly string portName;
        private SerialPort serialPort;
        /// <summary>
        /// Environment.TickCount of the last non-zero byte received; it is 0 before any byte and
        /// again once a zero byte arrives.
        /// </summary>
        private int lastNonZeroReceived;

        public SerialPortPhysicalLayer(string portName)
        {
            this.portName = portName;
        }

        public event EventHandler<DataEventArgs<byte>> ByteReceived;

        /// <summary>
        /// True within 50 ms of the last non-zero byte. If that byte came at tick 1000, a check at
        /// 1030 gives 30 and returns true, while a check at 1060 returns false. A zero byte resets
        /// the field and makes this false at once.
        /// </summary>
        public bool IsOccupied { get { return lastNonZeroReceived != 0 && Math.Abs(Environment.TickCount - lastNonZeroReceived) < 50; } }

        public void Start()
        {
            // If the port is already started, this returns without opening a second port or reader
            // thread.
            if (serialPort != null)
                return;

            Logger.Info("Opening serial port {0}", portName);
            serialPort = new SerialPort(portName, 57600, Parity.Mark,
                        8, StopBits.One);
            // Writes give up after 1 s and reads after 10 s; a read timeout surfaces in Run as a
            // TimeoutException.
            serialPort.WriteTimeout = (int) TimeSpan.FromSeconds(1).TotalMilliseconds;
            serialPort.ReadTimeout = (int) TimeSpan.FromSeconds(10).TotalMilliseconds;

            try
            {
                serialPort.Open();
            }
            catch
            {
                // On an open failure the port is disposed and the field cleared, so a later Start
                // can try again; the exception is then rethrown.
                serialPort.Dispose();
                serialPort = null;
                throw;
            }

            // Runs as a background thread, so it does not keep the process alive; its loop ends
            // when the port closes or Stop clears the field.
            new Thread(Run) { Priority = ThreadPriority.Highest, IsBackground = true, Name = "InterComPHY" }.Start();
        }

        public void Stop()
        {
            var port = serialPort;
            if (port == null)
                return;
            Logger.Info("Closing serial port {0}", portName);
            // Cleared before Close so the reader thread, whose pending read fails when the port
            // closes, sees null and exits quietly instead of retrying.
            serialPort = null;
            port.Close();
            port.Dispose();
            Logger.Debug("Serial port {0} closed", portName);
        }

        public void SendByte(byte value)
        {
            SendBytes(new[] { value }, 0, 1);
        }

        public void SendBytes(byte[] data, int offset, int length)
        {
            var port = serialPort;
            // When the port is not open the bytes are dropped without error; SendByte goes through
            // this path too.
            if (port != null && port.IsOpen)
            {
                try
                {
                    port.Write(data, offset, length);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Couldn't write to serial port");
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            // Reads the field on each pass, so Stop setting it to null ends the loop after the
            // current read.
            while (serialPort?.IsOpen == true)
            {
                try
                {
                    var value = serialPort.ReadByte();
                    // A negative result is taken as end of stream and ends the thread.
                    if (value < 0)
                    {
                        Logger.Info("Serial port closed");
                        break;
                    }
                    lastNonZeroReceived = value > 0 ? Environment.TickCount : 0;
                    var handler = ByteReceived;
                    if (handler != null)
                        handler(this, new DataEventArgs<byte>((byte)value));
                }
                catch (InvalidOperationException ex) when (serialPort != null)
                {
                    // Reached only if the field was non-null when the filter ran; otherwise the
                    // general catch below handles the exception. If the port is now gone or
                    // closed, the thread exits. If not, the input buffer is discarded and reading
                    // resumes after 100 ms.
                    var port = serialPort;
                    if (port == null || !port.IsOpen)
                    {
                        Logger.Info(ex, "SerialPort was closed normally, exiting RX thread.");
                        break;
                    }
                    Logger.Error(ex, "InterCom data handling queue full, discarding buffer");
                    port.DiscardInBuffer();
                    Thread.Sleep(100);
                }
                catch (TimeoutException ex)
                {
                    // A timeout with the port still set pauses 4 s and then reads again; only a
                    // cleared field ends the thread.
                    if (serialPort == null)
                    {
                        Logger.Info(ex, "SerialPort has been closed normally, exiting RX thread.");
                        break;
                    }
                    else
                    {
                        Logger.Error(ex, "Read timeout, waiting to recover");
                        Thread.Sleep(4000);
                    }
                }
                catch (Exception ex)
                {
                    // Any other error ends the thread only after Stop has cleared the field;
                    // otherwise it is logged and the loop reads again at once.
                    if (serialPort == null)
                    {
                        Logger.Info(ex, "SerialPort was closed normally, exiting RX thread.");
                        break;
                    }
                    Logger.Error(ex, "Couldn't read from serial port");
                }
            }
        }
    }
}
