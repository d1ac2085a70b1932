/*
 * Encodes and decodes the fixed little-endian payloads of the capture and preview commands: a
 * 2-byte camera id alone, or that id followed by an 8-byte request id. Pack methods build new
 * arrays, and Read methods require an exact length, throwing InvalidOperationException for any
 * other size.
 */
using System;
using System.Buffers.Binary;

namespace CALLAREL.Standard.Transport;

/// <summary>
/// Payload-Codecs für imaging.capture / imaging.capturePreview.
/// LE-little-endian-Fixed-Layouts.
/// </summary>
public static class ImagingCommandCodec
{
    /// <summary>imaging.capturePreview-Minimal-Payload: 2 B raw-LE cameraId (u16-LE).</summary>
    public static byte[] PackCameraOnly(ushort cameraId)
    {
        var buf = new byte[2];
        BinaryPrimitives.WriteUInt16LittleEndian(buf.AsSpan(), cameraId);
        return buf;
    }

    /// <summary>imaging.capture-Request-Payload: 2 B raw-LE cameraId + 8 B LE-i64 requestId → 10 B.</summary>
    public static byte[] PackCaptureRaw(ushort cameraId, long requestId)
    {
        // The request id sits at offset 2, directly after the camera id with no padding. For
        // example, camera 3 with request 1 packs to 03 00 01 00 00 00 00 00 00 00.
        var p = new byte[2 + 8];
        BinaryPrimitives.WriteUInt16LittleEndian(p.AsSpan(0, 2), cameraId);
        BinaryPrimitives.WriteInt64LittleEndian(p.AsSpan(2, 8), requestId);
        return p;
    }

    /// <summary>imaging.capturePreview-Response → cameraId (2 B raw-LE).</summary>
    public static ushort ReadCameraId(byte[] payload)
    {
        if (payload.Length != 2) throw new InvalidOperationException("CapturePreview-Response erwartet 2 B.");
        return BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(0, 2));
    }

    /// <summary>imaging.capture-Response (10 B): cameraId (2 B raw-LE) + LE-i64 requestId.</summary>
    public static (ushort CameraId, long RequestId) ReadCaptureRaw(byte[] payload)
    {
        // This length check matches the 10-byte layout written by PackCaptureRaw, so its output
        // reads back unchanged.
        if (payload.Length != 10) throw new InvalidOperationException("Capture-Response erwartet 10 B.");
        var cameraId = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(0, 2));
        var requestId = BinaryPrimitives.ReadInt64LittleEndian(payload.AsSpan(2, 8));
        return (cameraId, requestId);
    }
}
