using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.StorageManagerInternals
{

	/// <summary>
	/// Class provides primitive file system operations which implement StorageManager principles.
	/// </summary>
	public static class StorageManagerImplementation
	{

		/// <summary>
		/// Describes one backup copy of a save: its file path, plus the hash and count held in its
		/// check file.
		/// </summary>
		public class SaveFileInfo
		{
			// full path to the save file
			private string _filepath;
			public string filepath {
				get {return _filepath;}
			}

			// information about save
			public byte[] hash;
			/// <summary>
			/// A larger count sorts first in ReadSaveFileInfo.
			/// </summary>
			public int count;

			// flag that indicates weather or not hash and count were loaded from disk correctly
			public bool loaded;

			/// <summary>
			/// Represents information about save</summary>
			/// <value>
			/// summary for param filepath
			/// </value>
			/// <param name="filepath">Full path of the file.</param>
			/// <param name="hash">Hash, calculated by one of the hashers.</param>
			/// <param name="count">Count of the save, byte little endian.</param>
			public SaveFileInfo(string filepath, byte[] hash, int count)
			{
				_filepath = filepath;
				this.hash = hash;
				this.count = count;
				// Built from values the caller already has, so it is marked as loaded.
				loaded = true;
			}

			// For internal usage only.
			public SaveFileInfo(string filepath, byte[] hash, int count, bool loaded)
			{
				_filepath = filepath;
				this.hash = hash;
				this.count = count;
				this.loaded = loaded;
			}
		}


		/// <summary>
		/// Gets the save file path from double save path and index. Appends index to filename of double save path and adds [extension].
		/// </summary>
		/// <returns>Save file info.</returns>
		/// <param name="savePath">Double save path.</param>
		/// <param name="index">Index.</param>
		private static string GetSaveFileName(string savePath, int index)
		{
			string[] pathParts = ParsePath(savePath);
			string directory = GetSaveDirectory(pathParts[0], pathParts[1], pathParts[2]);
			// Example: "/data/game.sav" with index 1 gives "/data/game.sav.dir/game1.sav".
			string filename = string.Format("{0}{1}{2}", pathParts[1], index, pathParts[2]);
			return Path.Combine(directory, filename);
		}

		/// <summary>
		/// Gets the path of save directory. Simply appends .dir to save file name.
		/// </summary>
		/// <returns>The save directory.</returns>
		/// <param name="savePath">Save path.</param>
		private static string GetSaveDirectory(string savePath)
		{
			string[] pathParts = ParsePath(savePath);
			return GetSaveDirectory(pathParts[0], pathParts[1], pathParts[2]);
		}

		/// <summary>
		/// Gets the path of save directory.
		/// </summary>
		/// <returns>Save directory.</returns>
		/// <param name="path">Double save directory of backup save .</param>
		/// <param name="filename">Double save file. Parsed from save path.</param>
		/// <param name="extension">Double save extension. Parsed from save path.</param>
		private static string GetSaveDirectory(string path, string filename, string extension)
		{
			// Example: path "/data", filename "game" and extension ".sav" give
			// "/data/game.sav.dir". All backups and their check files live in this directory.
			return Path.Combine(path, string.Format("{0}{1}.dir", filename, extension));
		}

		/// <summary>
		/// Parses a save path and returns array of path, filename and extension.
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="savePath">Save path.</param>
		private static string[] ParsePath(string savePath)
		{
			string directory = Path.GetDirectoryName(savePath);
			string filename = Path.GetFileNameWithoutExtension(savePath);
			string extension = Path.GetExtension(savePath);
			return new string[] { directory, filename, extension };
		}

		/// <summary>
		/// Reads info about saves. Backup saves are sorted in descending order of count.
		/// </summary>
		/// <returns>Save file infos.</returns>
		/// <param name="savePath">Double save path.</param>
		public static SaveFileInfo[] ReadSaveFileInfo(string savePath)
		{
			var saveInfos = new List<SaveFileInfo>();
			// The bound is inclusive and backupsCount is 1, so two copies are read, with indices 0
			// and 1. Missing copies still appear, with loaded false and count 0.
			for (int i = 0; i <= backupsCount; i++)
			{
				string saveName = GetSaveFileName(savePath, i);
				saveInfos.Add(GetSaveFileInfo(saveName));
			}
			// Descending by count, so the highest count comes first and unloaded entries with
			// count 0 sink to the end. Ties have no fixed order, since List.Sort is not stable.
			saveInfos.Sort(delegate(SaveFileInfo si1, SaveFileInfo si2) {return si2.count.CompareTo(si1.count);});
			return saveInfos.ToArray();
		}
				
		/// <summary>
		/// Deletes the save.
		/// </summary>
		/// <param name="savePath">Save path.</param>
		public static void DeleteSave(string savePath)
		{
			for (int i = 0; i <= backupsCount; i ++)
			{
				string saveName = GetSaveFileName(savePath, i);
				DeleteFileInfo(saveName);
			}
			// The recursive delete also removes the save files. It throws if the directory does
			// not exist.
			Directory.Delete(GetSaveDirectory(savePath), true);
		}
			
		/// <summary>
		/// Copies the save.
		/// </summary>
		/// <param name="from">From save path.</param>
		/// <param name="to">To save path.</param>
		public static void CopySave(string from, string to)
		{
			string toDir = GetSaveDirectory(to);
			// Clearing the target first stops old backups from surviving next to the copied ones.
			// It also lets File.Copy, which does not overwrite, succeed.
			if (Directory.Exists(toDir))
				Directory.Delete(toDir, true);
			Directory.CreateDirectory(toDir);

			for (int i = 0; i <= backupsCount; i ++)
			{
				// Each copy reads its own check file, by index rather than in count order.
				SaveFileInfo saveInfo = GetSaveFileInfo(GetSaveFileName(from, i));
				// Copies without a readable check file are skipped.
				if (saveInfo.loaded == true)
				{
					File.Copy(GetSaveFileName(from, i), GetSaveFileName(to, i));
					// The check file is written afresh for the target path, with the same hash and
					// count, rather than copied.
					SaveFileInfo info = new SaveFileInfo(GetSaveFileName(to, i), saveInfo.hash, saveInfo.count);
					WriteSaveFileInfo(info);
				}

			}
		}


		/// <summary>
		/// Gets the save file info from specified path.
		/// </summary>
		/// <returns>Save file info, loaded parameter indicates wether the load was successful.</returns>
		/// <param name="path">Path of the file</param>
		private static SaveFileInfo GetSaveFileInfo(string path)	
		{
			int count = 0;
			bool loaded = false;
			// If there is no check file, the result has a zeroed hash, count 0 and loaded false.
			byte[] hash = new byte[_hashsize];

			string checkPath = GetCheckPath(path);

			if (File.Exists(checkPath))
			{				
				byte[] allData = File.ReadAllBytes(checkPath);
				// The check file holds 32 bytes of hash followed by a 4-byte count in BitConverter
				// byte order, 36 bytes in all. A shorter file is damaged and stays not loaded.
				if (allData.Length >= _hashsize + 4)
				{
					Array.Copy(allData, hash, _hashsize);
					count = BitConverter.ToInt32(allData, _hashsize);
					loaded = true;
				}
			}

			return new SaveFileInfo(path, hash, count, loaded);
		}

		/// <summary>
		/// Writes the save file info.
		/// </summary>
		/// <returns>True if write was successful, false otherwise.</returns>
		/// <param name="saveInfo">Save info.</param>
		public static bool WriteSaveFileInfo(SaveFileInfo saveInfo)
		{
			var ret = true;
			try
			{					
				// 32 + 4 = 36 bytes, the same layout GetSaveFileInfo reads.
				var saveData = new byte[_hashsize + 4];
				// A hash shorter than _hashsize throws here, so the method returns false. Bytes
				// past _hashsize are dropped.
				Array.Copy(saveInfo.hash, saveData, _hashsize);
				Array.Copy(BitConverter.GetBytes(saveInfo.count), 0, saveData, _hashsize, 4);
				WriteFile(GetCheckPath(saveInfo.filepath), saveData);
			}
			catch
			{
				// Any failure, including IO errors, is reported as false rather than thrown.
				ret = false;
			}
			return ret;

		}

		/// <summary>
		/// Deletes the info file which is hash and count of save.
		/// </summary>
		/// <param name="path">Save path.</param>
		private static void DeleteFileInfo(string path)
		{
			string checkPath = GetCheckPath(path);

			if (File.Exists(checkPath))
				File.Delete(checkPath);
		}

		/// <summary>
		/// Gets the check path, which is added to a path to create a name of save info file.
		/// </summary>
		/// <returns>The check path.</returns>
		/// <param name="path">Save path.</param>
		private static string GetCheckPath(string path)
		{
			// Example: "game0.sav" gets "game0.sav.check" beside it.
			return path + ".check";
		}

		public static void WriteFile(string filepath, byte[] data)
		{
			var fileInfo = new System.IO.FileInfo(filepath);
			var dirName = fileInfo.Directory.FullName;
			if(!System.IO.Directory.Exists(dirName))
			{
				// Creates the missing parent directory, so the first write into a new save
				// directory succeeds.
				System.IO.Directory.CreateDirectory(dirName);
			}
			System.IO.File.WriteAllBytes(filepath, data);
		}
		
		public static byte[] ReadFile(string filepath)
		{
			return System.IO.File.ReadAllBytes(filepath);
		}

		/// <summary>
		/// Sets the no backup flag of the file.
		/// </summary>
		/// <param name="filepath">Filepath.</param>
		public static void SetNoBackupFlag(string filepath, bool value)
		{
		}

		/// <summary>
		/// Hash size and backups count.
		/// </summary>
		private static int _hashsize = 32;
		private static int backupsCount;

		static StorageManagerImplementation()
		{
			// The loops use an inclusive bound, so 1 means two copies per save.
			backupsCount = 1;
		}
	}
}



/*
	This is a serializable dictionary for XML 
	serialization. Each entry is written as an "item" 
	element holding a "key" and a "value" element.
 */
[System.Xml.Serialization.XmlRootAttribute("Dictionary")]
public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, System.Xml.Serialization.IXmlSerializable
{
    public XmlDictionary() : base() { }

    public XmlDictionary(IEqualityComparer<TKey> comparer)
        : base(comparer) { }

    #region IXmlSerializable Members
    public System.Xml.Schema.XmlSchema GetSchema()
    {
        // Returning null is what IXmlSerializable expects from this method.
        return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        System.Xml.Serialization.XmlSerializer keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
        System.Xml.Serialization.XmlSerializer valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

        // A self-closing element has no end tag, so reading stops once it is consumed instead of
        // calling ReadEndElement.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // A key that appears twice in the XML makes Add throw.
            this.Add(key, value);

            reader.ReadEndElement();
            // Skips whitespace so the loop test sees the next item or the closing tag.
            reader.MoveToContent();
        }
        // Consumes the closing tag of the wrapper element, leaving the reader after it.
        reader.ReadEndElement();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        System.Xml.Serialization.XmlSerializer keySerializer = new System.Xml.Serialization.XmlSerializer(typeof(TKey));
        System.Xml.Serialization.XmlSerializer valueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(TValue));

        // Only item elements are written. The enclosing element comes from the serializer that
        // calls this.
        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
    #endregion
}
