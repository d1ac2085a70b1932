/*
 * Frames typed messages over a stream and reads them back, and encodes lists of camera type names
 * as UTF-8 JSON for use as payloads. A write sends a five-byte header, then the payload, then
 * flushes. A read fills the header exactly, rejects negative lengths, and then reads the payload
 * whole or in chunks. A stream that ends partway through a message raises IOException. Concurrent
 * calls on one stream could interleave header and payload bytes.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CALLAREL.Standard.Transport
{
    // Wire format: every message = [kind:u8][len:i32 LE][payload:len bytes].
    public static class ImagingWire
    {
        public const int FrameHeaderSize = 40;

        /// <summary>
        /// Payloads up to this size are read straight into one array, and larger ones are gathered
        /// in reads of at most this many bytes.
        /// </summary>
        private const int ReadChunkSize = 81920;

        public static byte[] SerializeCameraTypes( System.Collections.Generic.IReadOnlyList<string> cameraTypes )
        {
            return Encoding.UTF8.GetBytes( JsonSerializer.Serialize( cameraTypes ) );
        }

        /// <summary>
        /// Returns null when the payload is the JSON literal null, and malformed JSON throws
        /// JsonException.
        /// </summary>
        public static string[]? DeserializeCameraTypes( byte[] payload )
        {
            return JsonSerializer.Deserialize<string[]>( payload );
        }

        public static async Task WriteMessageAsync( Stream stream, ImgMsgKind kind, ReadOnlyMemory<byte> payload, CancellationToken ct )
        {
            var header = new byte[5];
            header[0] = (byte)kind;
            // Bytes 1 to 4 carry the length, so a 300-byte payload gives 2C 01 00 00.
            BinaryPrimitives.WriteInt32LittleEndian( header.AsSpan( 1, 4 ), payload.Length );
            await stream.WriteAsync( header, 0, header.Length, ct ).ConfigureAwait( false );
            // An empty payload skips the second write and leaves a five-byte message.
            if( !payload.IsEmpty )
            {
                await stream.WriteAsync( payload.ToArray(), 0, payload.Length, ct ).ConfigureAwait( false );
            }
            await stream.FlushAsync( ct ).ConfigureAwait( false );
        }

        public static async Task<(ImgMsgKind Kind, byte[] Payload)> ReadMessageAsync( Stream stream, CancellationToken ct )
        {
            byte[] header = new byte[5];
            await ReadExactlyAsync( stream, header, ct ).ConfigureAwait( false );
            var kind = (ImgMsgKind)header[0];
            // The length is read as signed, so a high fourth byte makes it negative.
            int len = BinaryPrimitives.ReadInt32LittleEndian( header.AsSpan( 1, 4 ) );
            if( len < 0 ) throw new InvalidOperationException( ImagingWireMessages.NegativeLength() );
            var payload = await ReadPayloadAsync( stream, len, ct ).ConfigureAwait( false );
            return (kind, payload);
        }

        private static async Task<byte[]> ReadPayloadAsync( Stream stream, int len, CancellationToken ct )
        {
            // For example, a length of 200000 takes at least three reads, of 81920, 81920 and
            // 38160 bytes.
            if( len <= ReadChunkSize )
            {
                var small = new byte[len];
                if( len > 0 ) await ReadExactlyAsync( stream, small, ct ).ConfigureAwait( false );
                return small;
            }
            using var buffered = new MemoryStream();
            var chunk = new byte[ReadChunkSize];
            int remaining = len;
            while( remaining > 0 )
            {
                // Math.Min stops the read from taking bytes that belong to the next message.
                int n = await stream.ReadAsync( chunk, 0, Math.Min( chunk.Length, remaining ), ct ).ConfigureAwait( false );
                if( n == 0 ) throw new IOException( ImagingWireMessages.ConnectionClosed() );
                buffered.Write( chunk, 0, n );
                remaining -= n;
            }
            return buffered.ToArray();
        }

        public static async Task ReadExactlyAsync( Stream stream, byte[] buffer, CancellationToken ct )
        {
            int read = 0;
            while( read < buffer.Length )
            {
                // ReadAsync may return fewer bytes than requested, so the loop keeps reading until
                // the buffer is full.
                int n = await stream.ReadAsync( buffer, read, buffer.Length - read, ct ).ConfigureAwait( false );
                if( n == 0 ) throw new IOException( ImagingWireMessages.ConnectionClosed() );
                read += n;
            }
        }
    }

}
