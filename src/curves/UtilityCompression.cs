/*
 * Packs a byte array or stream into a single-entry zip archive at maximum compression and returns
 * it as Base64 text. Decompress reverses this, unpacking only the first entry into a new memory
 * stream.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

public static class UtilityCompression
{
	public static string Compress(byte[] p_data)
	{
		using (Stream s = new MemoryStream(p_data))
		{
			return Compress(s);
		}
	}

	public static string Compress(Stream p_stream)
	{
		MemoryStream outStream = new MemoryStream();
		ZipOutputStream zipStream = new ZipOutputStream(outStream);
		
		zipStream.SetLevel(9);
		
		ZipEntry zipEntry = new ZipEntry("x");
		zipEntry.DateTime = DateTime.Now;
		zipStream.PutNextEntry(zipEntry);
		
		// Rewinds the source so the whole stream is compressed, even if the caller already read
		// from it, so the stream must be seekable.
		p_stream.Position = 0;
		StreamUtils.Copy(p_stream, zipStream, new byte[4096]);
		
		zipStream.CloseEntry();

		zipStream.IsStreamOwner = false;	// False stops the Close also Closing the underlying stream.
		zipStream.Close();					// Must finish the ZipOutputStream before using outputMemStream.
		
		return Convert.ToBase64String(outStream.ToArray());
	}

	public static Stream Decompress(string p_compressedString)
	{
		Stream inStream = new MemoryStream(Convert.FromBase64String(p_compressedString));
		ZipInputStream zipStream = new ZipInputStream(inStream);

		// Moves to the first entry; any later entries are ignored.
		zipStream.GetNextEntry();
		
		Stream outStream = new MemoryStream();
		StreamUtils.Copy(zipStream, outStream, new byte[4096]);
		
		zipStream.Close();

		// Rewound so the caller reads from the start.
		outStream.Position = 0;

		return outStream;
	}
}
