/*
 * Round-trips data as base64 text holding a gzip stream. Compress takes UTF-8 text or raw bytes
 * and returns base64, and DecompressText or DecompressBytes reverse it. The decompress side
 * expects base64 of gzip data, as Compress produces.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class CompressUtils
{
    public static string Compress(string inputText)
    {
        return Compress(Encoding.UTF8.GetBytes(inputText));
    }
    
    public static string Compress(byte[] inputBytes)
    {
        byte[] gzBuffer;
        using (MemoryStream ms = new MemoryStream())
        {
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
            {
                zip.Write(inputBytes, 0, inputBytes.Length);
                // Closing the gzip stream writes its final block and trailer into ms; reading ms
                // before this would give a truncated archive. ToArray still works on the closed
                // MemoryStream.
                zip.Close();
                gzBuffer = ms.ToArray();
            }
        }

        return Convert.ToBase64String(gzBuffer);
    }

    public static string DecompressText(string compressedText)
    {
        return Encoding.UTF8.GetString(DecompressBytes(compressedText));
    }

    public static byte[] DecompressBytes(string compressedText)
    {
        // Text that is not valid base64 throws FormatException here, before any decompression.
        byte[] gzBuffer = Convert.FromBase64String(compressedText);
        byte[] buffer;
      
        using (MemoryStream memory = new MemoryStream(gzBuffer))
        {
            using (GZipStream gzip = new GZipStream(memory, CompressionMode.Decompress))
            {
                using (MemoryStream mso = new MemoryStream())
                {
                    CopyTo(gzip, mso);
                    buffer = mso.ToArray();
                }
            }
        }

        return buffer;
    }
    
    /// <summary>
    /// Copies in 2048-byte chunks until Read returns 0, then returns the byte count; an empty
    /// source copies nothing and returns 0.
    /// </summary>
    public static long CopyTo(this Stream source, Stream destination)
    {
        var buffer = new byte[2048];
        int bytesRead;
        long totalBytes = 0;
        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, bytesRead);
            totalBytes += bytesRead;
        }
        return totalBytes;
    }
    
}
