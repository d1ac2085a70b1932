using System;
using System.Buffers.Binary;

namespace CALLAREL.Standard.Transport;

/// <summary>
/// Fixed-binary Frame-/Preview-Header — packt/entpackt die 40-B Header-Region vor dem Bild.
/// LE-little-endian-Fixed-Layout. Kein Unsafe/Marshal.
/// </summary>
public static class FrameHeaderCodec
{
    /// <summary>
    /// imaging-Payload-Header: 40 B fix in den ersten 40 Bytes des imaging-Payloads, LE, OHNE Alignment.
    /// Layout: <c>seq u32</c> / <c>utcTicks i64</c> / <c>width i32</c> / <c>height i32</c> /
    /// <c>bitDepth i32</c> / <c>dataLength i32</c> / <c>requestId i64</c> / <c>cameraId u16</c> /
    /// <c>reserved u16</c>(=0) / <c>padding [u8;4]</c> → 40 B.
    /// </summary>
    public static byte[] Pack(uint seq, long utcTicks, int width, int height, int bitDepth, int dataLength, long requestId, ushort cameraId)
    {
        // The new array starts zeroed, so the 4 padding bytes at offsets 36..39 beyond the writes
        // are zero without explicit writes.
        var buf = new byte[ImagingWire.FrameHeaderSize];
        var span = buf.AsSpan();
        // Fields sit back to back with no alignment: seq 0..3, utcTicks 4..11, width 12..15,
        // height 16..19, bitDepth 20..23, dataLength 24..27.
        BinaryPrimitives.WriteUInt32LittleEndian(span.Slice(0, 4), seq);
        BinaryPrimitives.WriteInt64LittleEndian(span.Slice(4, 8), utcTicks);
        BinaryPrimitives.WriteInt32LittleEndian(span.Slice(12, 4), width);
        BinaryPrimitives.WriteInt32LittleEndian(span.Slice(16, 4), height);
        BinaryPrimitives.WriteInt32LittleEndian(span.Slice(20, 4), bitDepth);
        BinaryPrimitives.WriteInt32LittleEndian(span.Slice(24, 4), dataLength);
        // requestId at offset 28 is not 8-byte aligned, which is why span writes are used instead
        // of struct marshalling.
        BinaryPrimitives.WriteInt64LittleEndian(span.Slice(28, 8), requestId);
        BinaryPrimitives.WriteUInt16LittleEndian(span.Slice(36, 2), cameraId);
        BinaryPrimitives.WriteUInt16LittleEndian(span.Slice(38, 2), (ushort)0); // reserved
        return buf; // padding [4] = 0
    }

    /// <summary>
    /// Liest die Header-Felder aus den ersten 40 Bytes eines imaging-Payloads.
    /// </summary>
    public static (int Width, int Height, int BitDepth, int DataLength, long RequestId, ushort CameraId) UnpackFromPayload(byte[] payload)
    {
        if (payload == null) throw new ArgumentNullException(nameof(payload));
        // Only the first 40 bytes are read, so a payload carrying image data after the header is
        // accepted as is.
        if (payload.Length < ImagingWire.FrameHeaderSize) throw new InvalidOperationException("imaging-Payload < 40 Bytes.");
        // seq and utcTicks at offsets 0..11 are skipped and not returned; reading starts at width.
        int w  = ReadInt32(payload, 12);
        int h  = ReadInt32(payload, 16);
        int bd = ReadInt32(payload, 20);
        int dl = ReadInt32(payload, 24);
        long req = ReadInt64(payload, 28);
        ushort cam = ReadUInt16(payload, 36);
        return (w, h, bd, dl, req, cam);
    }

    private static int   ReadInt32(byte[] b, int o)  => BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(b, o, 4));
    private static long  ReadInt64(byte[] b, int o)  => BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(b, o, 8));
    private static ushort ReadUInt16(byte[] b, int o) => BinaryPrimitives.ReadUInt16LittleEndian(new ReadOnlySpan<byte>(b, o, 2));
}
