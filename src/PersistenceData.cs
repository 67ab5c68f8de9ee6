/*
 * Saves and loads single values of type T as XML files, one file per name, under Unity's
 * persistent data path, using XmlSerializer. Loading returns the caller's default when the file is
 * absent or when deserialization throws InvalidOperationException. Deleting skips missing files.
 * Every method resolves the name through BuildFilePath.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace ZenroTia
{
    public static class PersistenceData
    {
		public static void SaveData<T>(string fileName, T data)
		{
			string path = BuildFilePath(fileName);

            XmlSerializer formatter = new XmlSerializer(typeof(T));
            // FileMode.Create truncates an existing file, so each save replaces the whole previous
            // content.
            FileStream fileStream = new FileStream(path, FileMode.Create);

            try
            {
                formatter.Serialize(fileStream, data);
            }
            finally
            {
                fileStream.Close();
                fileStream.Dispose();
            }
            fileStream = null;
			formatter = null;
            path = null;
		}

        public static T LoadData<T>(string fileName, T defaultData)
        {
			string path = BuildFilePath(fileName);

            if (File.Exists(path))
            {
                XmlSerializer   formatter      = new XmlSerializer(typeof(T));
                FileStream      fileStream     = new FileStream(path, FileMode.Open);
                T               out_data;

                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // With DTDs prohibited and no resolver set, the reader does not process
                    // document type declarations or fetch external resources.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(fileStream, settings))
                    {
                        out_data = (T)formatter.Deserialize(reader);
                    }
                }
                catch (System.InvalidOperationException)
                {
                    out_data = defaultData;
                }
                finally
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
                fileStream = null;
                formatter = null;
                path = null;

                return out_data;
            }
            else
            {
				path = null;
                return defaultData;
            }
        }

        public static void DeleteFile(string fileName)
		{
			string path = BuildFilePath(fileName);
            if(File.Exists(path))
            {
                File.Delete(path);
            }
			path = null;
        }

        static string BuildFilePath(string fileName)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(Application.persistentDataPath);
			// The name is appended unchanged: "Gold" becomes persistentDataPath + "/Gold", with no
			// extension added.
			builder.Append("/");
			builder.Append(fileName);
			string path = builder.ToString();
			builder = null;
			return path;
		}
    }
}
