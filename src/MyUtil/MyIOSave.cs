/*
 * Reads, writes and deletes save files under Application.persistentDataPath. FileIOTextAssets
 * handles UTF-8 text and FileIOClass<T> handles BinaryFormatter objects. Text writes first check
 * for a lock with IsFileLocked and skip the write if the file stays locked.
 */
using UnityEngine;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

using System.Runtime.InteropServices;
using System.Threading;

namespace MyUtil
{
	internal class DukeTil
	{
		public DukeTil ()
		{
		}
		public static string PathForDocumentsFile()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return Application.persistentDataPath;
			}
			else
			{
				return Application.persistentDataPath;
			}
		}
	}
	
	public static class FileIOTextAssets
	{
		const string windowFilePath = "C:/dwarf/Save";
		public static string Read(string fileName)
		{
			string filePath = Path.Combine(DukeTil.PathForDocumentsFile(), fileName);
			
			// A missing file yields an empty string rather than an exception.
			if (File.Exists(filePath))
			{
				using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
				{
					return sr.ReadToEnd();
				}
			}
			else
				return string.Empty;
		}
		
		public static void Write(string fileName, string data)
		{
			string filePath;
			filePath = Path.Combine(DukeTil.PathForDocumentsFile(), fileName);

			if (File.Exists(filePath))
			{
				// If the file is still locked after two tries one second apart, the write is
				// dropped without notice.
				if(IsFileLocked(filePath, 2)) return;
			}

			// false means the file is overwritten, not appended to.
			using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
			{
				sw.Write(data);
			}
		}
		
		public static void Delete(string fileName)
		{
			string filePath;
			filePath = Path.Combine(DukeTil.PathForDocumentsFile(), fileName);

			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Tries to open the file up to secondsToWait times, pausing one second after each failed
		/// try. 0 means retry with no pause until the file opens or fails for another reason. An
		/// IOException other than codes 32 or 33 ends the loop and reports the file as unlocked.
		/// </summary>
		public static bool IsFileLocked(string filePath, int secondsToWait){
			bool isLocked = true;
			int i = 0;
			while (isLocked && ((i < secondsToWait) ||(secondsToWait == 0)))
			{
				try
				{
					using (File.Open(filePath, System.IO.FileMode.Open)) {}
					return false;
				}
				catch (IOException e)
				{
					// Keeps the low 16 bits of the HRESULT, which hold the Win32 error code.
					var errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);
					isLocked = errorCode == 32 || errorCode == 33;
					//ERROR_SHARING_VIOLATION || ERROR_LOCK_VIOLATION;
					i++;
					if (secondsToWait != 0)
						new ManualResetEvent(false).WaitOne(1000);
					
				}
			}
			return isLocked;
		}

	}

	public static class FileIOClass<T> where T : class
	{
		public static void Read(string fileName, ref T t)
		{
			string filePath = Path.Combine(DukeTil.PathForDocumentsFile(), fileName);
			
			if (File.Exists(filePath))
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				
				FileStream fs = File.Open(filePath, FileMode.Open);
				
				// When the file is missing, t keeps the value the caller passed in.
				t = (T)binaryFormatter.Deserialize(fs);
				
				fs.Close();
			}
		}
		
		public static void Write(string fileName, T t)
		{
			string filePath = Path.Combine(DukeTil.PathForDocumentsFile()
			                               , fileName);

			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			
			FileStream fs = File.Create(filePath);
			binaryFormatter.Serialize(fs, t);
			fs.Close();
		}
		
		public static void Delete(string fileName)
		{
			string filePath = Path.Combine(DukeTil.PathForDocumentsFile(), fileName);
			
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

	}
}
