/*
 * Implements the updater's IFileSystem by passing each call straight to System.IO's Path, File and
 * Directory, so failures surface as the usual System.IO exceptions.
 */
using System.IO;
using Welletec.Pilot.Updater.Interface;

namespace Welletec.Pilot.PilotPDF
{
	public class FileSystemImpl : IFileSystem
	{
		public string CombinePath(string path1, string path2)
		{
			return Path.Combine(path1, path2);
		}

		public bool IsFileExists(string path)
		{
			return File.Exists(path);
		}

		public bool IsDirectoryExists(string path)
		{
			return Directory.Exists(path);
		}

		public Stream CreateFile(string path)
		{
			return File.Create(path);
		}

		public DirectoryInfo CreateDirectory(string path)
		{
			return Directory.CreateDirectory(path);
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}

		public void DeleteDirectory(string path)
		{
			// This delete is not recursive, so a directory that still holds files or subfolders
			// makes it throw an IOException.
			Directory.Delete(path);
		}

		public string[] GetUpdatePackageFileNames(string path)
		{
			// A missing folder yields an empty array instead of the DirectoryNotFoundException
			// that Directory.GetFiles would throw.
			if (!Directory.Exists(path))
			{
				return new string[0];
			}

			return Directory.GetFiles(path);
		}

		public void RenameFile(string oldName, string newName)
		{
			File.Move(oldName, newName);
		}

		public string CombinePath(params string[] values)
		{
			return Path.Combine(values);
		}

		public string CombinePath(string path1, string path2, string path3)
		{
			return Path.Combine(path1, path2, path3);
		}
	}
}
