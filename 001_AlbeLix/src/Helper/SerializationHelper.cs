using System;
using System.IO;
using System.Text.Json;
using System.Xml.Serialization;


namespace AlbeLix.Helper
{
    public static class SerializationHelper
    {
        /// <summary>
        /// Serializes the object into a string using xml.
        /// </summary>
        /// <typeparam name="T">Type of class to serialize.</typeparam>
        /// <param name="obj">Object to serialize.</param>
        /// <returns>Serialized string.</returns>
        public static string XmlSerializeToString<T>(T obj)
        {
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(sw, obj);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Serializes the class instance and stores it into the file.
        /// </summary>
        /// <param name="obj">Object to serialize.</param>
        /// <param name="path">Path to file.</param>
        public static void XmlSerializeToFile<T>(T obj, string path)
        {
            // FileMode.Create truncates an existing file, and FileShare.ReadWrite lets other
            // readers and writers open it while it is being written.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(fs, obj);
            }
            finally
            {
                // Disposal is in finally so the file handle is released even when serialization
                // throws part way.
                fs?.Dispose();
            }
        }

        /// <summary>
        /// Deserialize data into class instance.
        /// </summary>
        /// <typeparam name="T">Type of class to deserialize into.</typeparam>
        /// <param name="data">String containing xml data.</param>
        /// <returns>Deserialized class instance.</returns>
        public static T XmlDeserializeFromString<T>(string data)
        {
            // Empty or whitespace-only text is rejected up front with an ArgumentException rather
            // than an XML parse error.
            if (String.IsNullOrWhiteSpace(data)) throw new ArgumentException("data kann nicht leer sein", nameof(data));

            using (StringReader sr = new StringReader(data))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)(serializer.Deserialize(sr));
            }
        }

        /// <summary>
        /// Deserialize data from a file to a class instance.
        /// </summary>
        /// <typeparam name="T">Type of class to deserialize into.</typeparam>
        /// <param name="path">Path to file.</param>
        /// <returns>Deserialized class instance.</returns>
        public static T XmlDeserializeFromFile<T>(string path)
        {
            // A missing file raises FileNotFoundException carrying the path before any stream is
            // opened.
            if (!File.Exists(path)) throw new FileNotFoundException("file does not exist", path);

            // Opened with FileShare.ReadWrite so a file held open by another writer can still be
            // read.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)(serializer.Deserialize(fs));
            }
        }

        /// <summary>
        /// Serializes an object into a JSON string
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <returns>JSON as a string</returns>
        public static string JsonSerializeToString(object obj)
        {
            // Serializes with System.Text.Json default options, so only public properties are
            // written, with their names unchanged.
            string jsonString = JsonSerializer.Serialize(obj);
            return jsonString;
        }
        public static T JsonDeserializeFromString<T>(string jsonString)
        {
            // Text that is the JSON literal null yields default(T); malformed text throws
            // JsonException.
            T obj = JsonSerializer.Deserialize<T>(jsonString);
            return obj;
        }

        /// <summary>
        /// Serializes and saves an object as a JSON file
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <param name="path">Where to save the JSON file</param>
        public static void JsonSerializeToFile(object obj, string path)
        {
            // Null is rejected up front, since it would otherwise be written to disk as the text
            // "null".
            if (obj == null) throw new ArgumentNullException("obj");

            var jsonString = JsonSerializeToString(obj);
            // Refuses to write an empty result or one starting with a NUL character, so no empty
            // file replaces existing content.
            if (String.IsNullOrEmpty(jsonString) || jsonString[0] == 0) throw new ArgumentException("jsonString is empty", "jsonString");

            // Overwrites any existing file at the path.
            File.WriteAllText(path, jsonString);
        }

        /// <summary>
        /// Deserializes and converts a JSON file to an object
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="path">Path to JSON file</param>
        /// <returns>Deserialized object of type T</returns>
        public static T JsonDeserializeFromFile<T>(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("file does not exist", path);

            string jsonString = File.ReadAllText(path);
            return JsonDeserializeFromString<T>(jsonString);
        }
    }
}
