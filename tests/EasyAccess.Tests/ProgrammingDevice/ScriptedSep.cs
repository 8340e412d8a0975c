/*
 * Plays the device end of a connection as a Stream whose replies depend on what was written.
 * Writes collect in a buffer. Flush parses the buffer as one XML document, records its root in
 * Requests, empties the buffer and replaces the reply with the UTF-8 text of the answer. Reads
 * drain that reply, so they return no bytes before the first flush, and an unread reply is lost
 * when the next request is flushed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace EasyAccess.Tests.ProgrammingDevice
{
    /// <summary>
    /// The connection stream to a programming device: each XML request the program writes and
    /// flushes is kept, and the reply the test computes from it is what the program reads next.
    /// </summary>
    internal sealed class ScriptedSep : Stream
    {
        private readonly Func<XElement, XElement> answer;
        private readonly MemoryStream written = new MemoryStream();
        private MemoryStream reply = new MemoryStream();

        public ScriptedSep(Func<XElement, XElement> answer)
        {
            this.answer = answer;
        }

        public List<XElement> Requests { get; } = new List<XElement>();

        public override void Write(byte[] buffer, int offset, int count) => written.Write(buffer, offset, count);

        public override void Flush()
        {
            // A flush with nothing written keeps the current reply, so repeated flushes do not
            // wipe an unread answer.
            if (written.Length == 0)
            {
                return;
            }

            var request = XDocument.Load(new MemoryStream(written.ToArray())).Root;
            written.SetLength(0);
            Requests.Add(request);
            reply = new MemoryStream(Encoding.UTF8.GetBytes(answer(request).ToString()));
        }

        public override int Read(byte[] buffer, int offset, int count) => reply.Read(buffer, offset, count);

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
