using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CALLAREL.Standard.Transport;

/// <summary>
/// Newline-delimited JSON over a stream: one UTF-8 line per message.
/// </summary>
public static class TcpJsonLine
{
    /// <summary>
    /// Reads up to the next '\n' byte by byte, so nothing past the line is taken from the stream.
    /// Returns null when the stream ends before any byte of a line.
    /// </summary>
    public static async Task<string> ReadLineAsync(Stream stream, CancellationToken ct)
    {
        var line = new MemoryStream();
        var one = new byte[1];
        while (true)
        {
            int n = await stream.ReadAsync(one, 0, 1, ct).ConfigureAwait(false);
            if (n == 0)
            {
                if (line.Length == 0) return null;
                break;
            }
            if (one[0] == (byte)'\n') break;
            line.WriteByte(one[0]);
        }
        return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
    }

    public static T Deserialize<T>(string line)
    {
        return JsonSerializer.Deserialize<T>(line);
    }

    public static async Task WriteAsync<T>(Stream stream, T value, CancellationToken ct)
    {
        var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value) + "\n");
        await stream.WriteAsync(bytes, 0, bytes.Length, ct).ConfigureAwait(false);
        await stream.FlushAsync(ct).ConfigureAwait(false);
    }
}
