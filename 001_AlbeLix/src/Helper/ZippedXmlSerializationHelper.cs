/*
 * Stores an object as XML in a single-entry zip file and reads it back by entry name. The whole
 * archive is built in memory before the file is created, so the target is replaced only after
 * serialization succeeds. Reading walks the entries in order and deserializes the first whose file
 * name matches.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Xml.Serialization;

namespace AlbeLix.Helper
{
	public static class ZippedXmlSerializationHelper
	{
		public static void SerializeToFileInZip(object obj, string name, string zip, string password = null)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (ZipOutputStream outputStream = new ZipOutputStream(memoryStream))
				{
					// Only a null password leaves the entry unencrypted.
					if (password != null)
					{
						outputStream.Password = password;
					}

					ZipEntry entry = new ZipEntry(name) { DateTime = DateTime.Now };
					outputStream.PutNextEntry(entry);

					var serializer = new XmlSerializer(obj.GetType());
					serializer.Serialize(outputStream, obj);

					outputStream.CloseEntry();
					// Finish writes the archive's central directory into memoryStream; it has to
					// come before the copy so the file is a complete zip.
					outputStream.Finish();

					// Rewinds so the copy starts at the first archive byte.
					memoryStream.Seek(0, SeekOrigin.Begin);
					using (FileStream fileStream = new FileStream(zip, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
					{
						memoryStream.CopyTo(fileStream);

						fileStream.Close();
					}
					outputStream.Close();
					memoryStream.Close();
				}
			}
		}

		public static object DeserializeFromFileInZip(Type type, string name, string zip, string password = null)
		{
			// A missing file or blank name yields null, as does an archive with no matching entry.
			if (!File.Exists(zip)) return null;
			if (string.IsNullOrWhiteSpace(name)) return null;

			object obj = null;
			using (FileStream zipFile = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (ZipInputStream inputstream = new ZipInputStream(zipFile))
				{
					if (password != null) inputstream.Password = password;

					ZipEntry entry;
					while ((entry = inputstream.GetNextEntry()) != null)
					{
						// Compares file names only, ignoring folders and case, so "sub/Data.xml"
						// matches name "data.xml".
						if (!string.Equals(Path.GetFileName(entry.Name), name, StringComparison.InvariantCultureIgnoreCase))
						{
							continue;
						}

						var serializer = new XmlSerializer(type);
						// After GetNextEntry, reading inputstream yields only this entry's
						// decompressed bytes.
						obj = serializer.Deserialize(inputstream);
						break;
					}

					inputstream.Close();
					zipFile.Close();
				}
			}

			return obj;
		}
	}
}
