/*
 * Turns a string into byte content whose upload progress is reported through the base
 * ProgressByteArrayContent. The shorter constructors chain into the full one, which defaults the
 * encoding to UTF-8 and the media type to text/plain. The Content-Type charset comes from the same
 * encoding that produced the bytes.
 */
using System;
using System.Net.Http.Headers;
using System.Text;

namespace ValnoRo.Core.Unit.Network.Models
{
    internal class ProgressStringContent : ProgressByteArrayContent
    {
        public ProgressStringContent(string content, Action<double> progress)
            : this(content, encoding: null, progress: progress)
        {
        }

        public ProgressStringContent(string content, Encoding encoding, Action<double> progress)
            : this(content, encoding, mediaType: null, progress: progress)
        {
        }

        public ProgressStringContent(string content, Encoding encoding, string mediaType, Action<double> progress)
            : base(GetByteArray(content, encoding), progress)
        {
            // With no encoding or media type given, this yields text/plain with charset utf-8.
            Headers.ContentType = new MediaTypeHeaderValue(mediaType ?? "text/plain")
            {
                CharSet = (encoding ?? Encoding.UTF8).WebName
            };
        }

        private static byte[] GetByteArray(string content, Encoding encoding)
        {
            return (encoding ?? Encoding.UTF8).GetBytes(content);
        }
    }
}
