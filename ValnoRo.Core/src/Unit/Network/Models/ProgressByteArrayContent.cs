using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Network.Models
{
    /// <summary>
    /// Byte content that is written in chunks and reports, after each chunk, the percent of the
    /// bytes sent so far (for example 25 after 1024 of 4096 bytes).
    /// </summary>
    internal class ProgressByteArrayContent : HttpContent
    {
        private const int ChunkSize = 4096;

        private readonly byte[] _content;
        private readonly Action<double> _progress;

        public ProgressByteArrayContent(byte[] content, Action<double> progress)
        {
            _content = content;
            _progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var sent = 0;
            while (sent < _content.Length)
            {
                var count = Math.Min(ChunkSize, _content.Length - sent);
                await stream.WriteAsync(_content, sent, count).ConfigureAwait(false);
                sent += count;
                _progress?.Invoke(sent * 100d / _content.Length);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }
    }
}
