/*
 * Accumulates bytes read from a socket in a growable array and splits them into ASCII packets that
 * end with '#'. ReceiveData appends at writeOffset and first enlarges the array if a full socket
 * read might not fit. FindDataPacket takes bytes from readOffset up to and including the next '#'.
 * ShiftBuffer moves the unread bytes to the front so their space is reused. readOffset never
 * passes writeOffset.
 */
using System;
using System.Text;
using System.Net.Sockets;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
  public class ReceiveBuffer
  {
    // ---------------------------------------------------------------------------
    // Fields
    // ---------------------------------------------------------------------------
    private byte[] receiveBuffer;
    /// <summary>
    /// Bytes from readOffset up to but not including writeOffset have been received but not yet
    /// returned as a packet.
    /// </summary>
    private int readOffset, writeOffset;


    // ---------------------------------------------------------------------------
    // Constructor
    // ---------------------------------------------------------------------------
    public ReceiveBuffer(int initialCapacity = 32768)
    {
      if (initialCapacity < 0)
        throw new ArgumentOutOfRangeException("initialCapacity");

      this.receiveBuffer = new byte[initialCapacity];
    }


    // ---------------------------------------------------------------------------
    // Public Methods / Functions
    // ---------------------------------------------------------------------------
    public int ReceiveData(Socket socket)
    {
      // Ensure we've got sufficient buffer space to receive again
      if (this.writeOffset + socket.ReceiveBufferSize > this.receiveBuffer.Length)
      {
        // Example: with length 32768, writeOffset 30000 and ReceiveBufferSize 8192, the new array
        // has 38192 bytes and all old bytes are copied.
        byte[] tempBuffer = new byte[this.writeOffset + socket.ReceiveBufferSize];
        Array.Copy(this.receiveBuffer, tempBuffer, this.receiveBuffer.Length);
        this.receiveBuffer = tempBuffer;
      }

      int bytesReceived = socket.Receive(this.receiveBuffer, this.writeOffset, 
        socket.ReceiveBufferSize, SocketFlags.None);
      this.writeOffset += bytesReceived;

      return bytesReceived;
    }

    public void ShiftBuffer()
    {
      if (this.readOffset == this.writeOffset)
      {
        // Everything has been consumed, so both offsets reset to 0 without copying.
        this.readOffset = this.writeOffset = 0;
        return;
      }

      if (this.readOffset > 0)
      {
        // Example: with readOffset 10 and writeOffset 25, 15 bytes move to index 0 and writeOffset
        // becomes 15.
        Array.Copy(this.receiveBuffer, this.readOffset, this.receiveBuffer, 0, this.writeOffset - this.readOffset);
        this.writeOffset -= this.readOffset;
        this.readOffset = 0;
      }
    }

    public string FindDataPacket()
    {
      for (int i = this.readOffset; i < this.writeOffset; i++)
      {
        if (this.receiveBuffer[i] == '#')
        {
          int start = this.readOffset;
          this.readOffset = i + 1; // Move past the #
          
          // The returned text includes the '#'. For bytes "AB#C" it returns "AB#" and leaves
          // readOffset at 3.
          return Encoding.ASCII.GetString(this.receiveBuffer, start, this.readOffset - start);
        }
      }

      // Null means no complete packet yet. Partial bytes stay for the next ReceiveData.
      return null;
    }
  }
}
