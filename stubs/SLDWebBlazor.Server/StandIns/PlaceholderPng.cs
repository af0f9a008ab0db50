/*
 * Every image is one 8-bit RGB PNG of a single colour made in memory, so each photo or tile use
 * gets the same bytes, where the real archive and basemap return the picture asked for.
 */
using System.IO.Compression;
using System.Text;

namespace SLDWebBlazor.Server.StandIns;

/// <summary>
/// Stand-in for the photo archive's images and the basemap service's tiles: plain one-colour PNGs
/// made here, so nothing is loaded from outside this machine.
/// </summary>
public static class PlaceholderPng
{
    public static readonly byte[] Photo = Create(640, 400, 0xC8, 0xC8, 0xC8);
    public static readonly byte[] Tile = Create(256, 256, 0xF2, 0xEF, 0xE9);

    private static byte[] Create(int width, int height, byte r, byte g, byte b)
    {
        var raw = new byte[height * (1 + width * 3)];
        for (var y = 0; y < height; y++)
        for (var x = 0; x < width; x++)
            (raw[y * (1 + width * 3) + 1 + x * 3], raw[y * (1 + width * 3) + 2 + x * 3], raw[y * (1 + width * 3) + 3 + x * 3]) = (r, g, b);
        using var compressed = new MemoryStream();
        using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            zlib.Write(raw);

        var header = new byte[13];
        Big(header, 0, (uint)width);
        Big(header, 4, (uint)height);
        (header[8], header[9]) = (8, 2); // 8-bit RGB
        using var png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", compressed.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        var buffer = new byte[12 + data.Length];
        Big(buffer, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type).CopyTo(buffer, 4);
        data.CopyTo(buffer, 8);
        Big(buffer, 8 + data.Length, Crc(buffer.AsSpan(4, 4 + data.Length)));
        png.Write(buffer);
    }

    private static void Big(byte[] buffer, int at, uint value)
    {
        for (var i = 0; i < 4; i++)
            buffer[at + i] = (byte)(value >> (24 - 8 * i));
    }

    private static uint Crc(ReadOnlySpan<byte> bytes)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in bytes)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}
