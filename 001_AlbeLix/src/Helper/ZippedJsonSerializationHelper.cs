using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text;
using System.Text.Json;

namespace AlbeLix.Helper
{
	/// <summary>
	/// JSON counterpart of ZippedXmlSerializationHelper, with UTF-8 entry content.
	/// </summary>
	public static class ZippedJsonSerializationHelper
	{
		/// <summary>
		/// Serializes an object to JSON format and stores it in a ZIP file with optional password protection.
		/// </summary>
		/// <typeparam name="T">The type of object to serialize. Must be a reference type.</typeparam>
		/// <param name="obj">The object to serialize.</param>
		/// <param name="entryName">The name of the entry in the ZIP file.</param>
		/// <param name="zipFilePath">The path to the ZIP file.</param>
		/// <param name="password">The optional password to protect the ZIP file.</param>
		/// <exception cref="ArgumentNullException">The specified entry name or ZIP file path is null.</exception>
		public static void SerializeToFileInZip<T>(T obj, string entryName, string zipFilePath, string password = null) where T : class
		{
			var json = JsonSerializer.Serialize(obj);
			byte[] bytes = Encoding.UTF8.GetBytes(json);

			using (MemoryStream memoryStream = new MemoryStream(bytes))
			{
				// The file is opened and truncated before anything is zipped, so a failure later
				// leaves a partial or empty archive.
				using (FileStream fileStream = new FileStream(zipFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					using (ZipOutputStream zipOutputStream = new ZipOutputStream(fileStream))
					{
						// Blank or whitespace passwords are treated as no password.
						if (!string.IsNullOrWhiteSpace(password))
						{
							zipOutputStream.Password = password;
						}

						// With a password the entry is AES-256 encrypted; ZipFile reads AES and the older
						// zip encryption alike.
						ZipEntry zipEntry = new ZipEntry(entryName) { DateTime = DateTime.Now, AESKeySize = string.IsNullOrWhiteSpace(password) ? 0 : 256 };
						zipOutputStream.PutNextEntry(zipEntry);

						// WriteTo copies the whole buffer no matter where the stream position is.
						memoryStream.WriteTo(zipOutputStream);

						zipOutputStream.CloseEntry();
						zipOutputStream.Finish();

						zipOutputStream.Close();
						fileStream.Close();
						memoryStream.Close();
					}
				}
			}
		}

		/// <summary>
		/// Deserializes a JSON file stored in a ZIP file and returns an object.
		/// </summary>
		/// <typeparam name="T">The type of the object to deserialize.</typeparam>
		/// <param name="name">The name of the JSON file inside the ZIP file.</param>
		/// <param name="zip">The path to the ZIP file.</param>
		/// <param name="password">The password of the ZIP file, null if there is no password.</param>
		/// <returns>The deserialized object, or the default value if the file or entry name does not exist.</returns>
		public static T DeserializeFromFileInZip<T>(string name, string zip, string password = null) where T : class
		{
			if (!File.Exists(zip))
			{
				return default;
			}
			if (string.IsNullOrWhiteSpace(name))
			{
				return default;
			}

			using (FileStream fileStream = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (ZipFile zipFile = new ZipFile(fileStream))
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						if (!string.IsNullOrWhiteSpace(password))
							zipFile.Password = password;

						// Uses the central directory, so entries are found without reading the
						// whole archive in order.
						foreach (ZipEntry entry in zipFile)
						{
							if (!entry.IsFile)
							{
								continue;
							}
							// Unlike the XML helper, the name must match the full entry path
							// exactly, including case.
							if (!string.Equals(name, entry.Name))
							{
								continue;
							}

							var serializedStream = zipFile.GetInputStream(entry);
							serializedStream.CopyTo(memoryStream);

							string objString = Encoding.UTF8.GetString(memoryStream.ToArray());
							// A JSON literal "null" gives null, the same as a missing entry.
							var deserializedObject = JsonSerializer.Deserialize<T>(objString);

							return deserializedObject;
						}
					}
				}
			}

			return default;
		}
	}
}
