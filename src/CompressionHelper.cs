using System.IO;
using ICSharpCode.SharpZipLib.Zip;

// Zips a voice recording for upload (one entry, as "record.zip") and unzips a downloaded one.
public static class CompressionHelper
{
	public static byte[] Compress(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		using(ZipOutputStream zip = new ZipOutputStream(output)) {
			zip.SetLevel(9);
			ZipEntry entry = new ZipEntry("record");
			entry.Size = data.Length;
			zip.PutNextEntry(entry);
			zip.Write(data, 0, data.Length);
			zip.CloseEntry();
		}
		return output.ToArray();
	}

	// The first entry of the archive; null if the bytes are no zip archive.
	public static byte[] DeCompress(byte[] data)
	{
		using(ZipInputStream zip = new ZipInputStream(new MemoryStream(data))) {
			if(zip.GetNextEntry() == null)
				return null;
			MemoryStream output = new MemoryStream();
			zip.CopyTo(output);
			return output.ToArray();
		}
	}
}
