/*
 * Handles common file chores for a WinForms app: modal pickers for folders, existing files and new
 * files, an Explorer launch that highlights a path, HTTP download and FTP upload, splitting a file
 * into numbered parts, and plain path helpers. All the pickers share the static m_lastDirectory,
 * so each successful choice becomes the starting folder of the next dialog of any kind. Both
 * transfers copy through a 4096-byte buffer and pass every read count to a FileTransferStatus,
 * stopping once a read returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ELMEVEX.Diagnostics;
using ELMEVEX.Utils;

namespace ELMEVEX.IO
{
	public static class FileManager
	{
		/// <summary>
		/// Shared starting folder for the dialogs; it begins at the application's startup folder
		/// and is overwritten by every successful pick.
		/// </summary>
		public static string m_lastDirectory = Application.StartupPath;

		public static string GenerateTempFileLocation(string pattern)
		{
			return Path.GetTempFileName();
		}

		public static void OpenExplorer(string selectedFile)
		{
			try
			{
				var psi = new System.Diagnostics.ProcessStartInfo();
				psi.FileName = "explorer.exe";
				// /select opens the containing folder with that item highlighted, and the quotes
				// keep a path with spaces as one argument.
				psi.Arguments = string.Format("/e, /select, \"{0}\"", selectedFile);

				System.Diagnostics.Process.Start(psi);
			}
			catch (Exception ex)
			{
				Logger.Log(ex, true);
			}
		}

		public static bool SelectDirectory(ref string directory, string description)
		{
			var dialog = new FolderBrowserDialog();
			dialog.Description = description;
			// A null directory falls back to the last folder used by any of these dialogs.
			dialog.SelectedPath = directory ?? m_lastDirectory;

			bool result = dialog.ShowDialog() == DialogResult.OK;
			if (result)
			{
				directory = dialog.SelectedPath;
				m_lastDirectory = directory;
			}
			return result;
		}

		public static bool SelectFile(ref string file, string filter, string title)
		{
			var dialog = new OpenFileDialog();
			dialog.Title = title;
			dialog.CheckFileExists = true;
			dialog.CheckPathExists = true;
			dialog.Filter = filter;
			dialog.Multiselect = false;
			dialog.InitialDirectory = m_lastDirectory;
			dialog.FileName = file;

			bool result = dialog.ShowDialog() == DialogResult.OK;
			if (result)
			{
				file = dialog.FileName;
				m_lastDirectory = Path.GetDirectoryName(file);
			}
			return result;
		}

		public static bool SelectFiles(ref string[] file, string filter, string title)
		{
			var dialog = new OpenFileDialog();
			dialog.Title = title;
			dialog.CheckFileExists = true;
			dialog.CheckPathExists = true;
			dialog.Filter = filter;
			dialog.Multiselect = true;
			dialog.InitialDirectory = m_lastDirectory;

			bool result = dialog.ShowDialog() == DialogResult.OK;
			if (result)
			{
				file = dialog.FileNames;
				// All files from one dialog come from the same folder, so the first file's folder
				// stands for them all.
				m_lastDirectory = Path.GetDirectoryName(dialog.FileNames[0]);
			}
			return result;
		}

		public static bool SelectNewFile(ref string file, string filter, string title)
		{
			var dialog = new SaveFileDialog();
			dialog.Title = title;
			dialog.Filter = filter;
			// An existing target name steers the dialog to its own folder; an empty or null one
			// uses the last folder instead.
			dialog.InitialDirectory = !String.IsNullOrEmpty(file) ? Path.GetDirectoryName(file) : m_lastDirectory;
			dialog.FileName = Path.GetFileName(file);

			bool result = dialog.ShowDialog() == DialogResult.OK;
			if (result)
			{
				file = dialog.FileName;
				m_lastDirectory = Path.GetDirectoryName(file);
			}
			return result;
		}

		public static string CorrectAddressForUri(string add)
		{
			// Backslashes become forward slashes, so dir\sub\file.zip becomes dir/sub/file.zip
			// before it is used as an address.
			return add.Replace("\\", "/");
		}

		public static void DownloadFile(string fileSourceLocation, string fileDestonationLocation)
		{
			using (var wc = new WebClient())
			{
				wc.Headers["User-Agent"] = "Mozilla/4.0 (Compatible; Windows NT 5.1; MSIE 6.0) (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
				try
				{
					using (Stream remote = wc.OpenRead(CorrectAddressForUri(fileSourceLocation)))
					{
						long size = -1;

						try
						{
							// The size stays -1, the transfer status's unknown total, when the header
							// is missing or cannot be parsed.
							size = Int64.Parse(wc.ResponseHeaders["Content-Length"]);
						}
						catch
						{ }

						var bytes = new byte[4096];
						int totalBytesRead = 0;
						int currentBytesRead = 0;

						using (System.IO.FileStream fs = System.IO.File.Create(fileDestonationLocation))
						{
							using (var fts = new FileTransferStatus(fileSourceLocation, fileDestonationLocation, size, FileTransferMode.Download))
							{
								do
								{
									// The loop ends on the pass where Read returns 0; that pass
									// writes nothing and reports 0 bytes to the status.
									currentBytesRead = remote.Read(bytes, 0, bytes.Length);
									fs.Write(bytes, 0, currentBytesRead);
									totalBytesRead += currentBytesRead;
									fts.Transfer(currentBytesRead);
								}
								while (currentBytesRead != 0);
							}
						}
					}
				}
				catch (WebException)
				{
					throw;
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		public static void UpladFile(string fileLocation, string ftpAddres, string ftpUser, string ftpPassword)
		{
			// The cast needs an ftp address, for which WebRequest.Create returns an FtpWebRequest.
			var request = (FtpWebRequest)WebRequest.Create(CorrectAddressForUri(ftpAddres));
			request.Method = WebRequestMethods.Ftp.UploadFile;
			request.Credentials = new NetworkCredential(ftpUser, ftpPassword);

			using (Stream requestStream = request.GetRequestStream())
			{
				var bytes = new byte[4096];
				int totalBytesRead = 0;
				int currentBytesRead = 0;

				using (System.IO.FileStream fs = System.IO.File.OpenRead(fileLocation))
				{
					// The local file's length gives the status a known total, unlike the download,
					// which may have to pass -1.
					using (var fts = new FileTransferStatus(fileLocation, ftpAddres, fs.Length, FileTransferMode.Upload))
					{
						do
						{
							currentBytesRead = fs.Read(bytes, 0, bytes.Length);
							requestStream.Write(bytes, 0, currentBytesRead);
							totalBytesRead += currentBytesRead;
							fts.Transfer(currentBytesRead);
						}
						while (currentBytesRead != 0);
					}
				}
			}
		}

		/// <summary>
		/// Being an iterator, nothing is opened until enumeration starts, and each part is fully
		/// written and closed before its name is yielded. Example: a 2500-byte file with
		/// fileSizeInBytes 1000 gives name.001 and name.002 of 1000 bytes each and name.003 of 500.
		/// </summary>
		public static IEnumerable<string> SplitFile(string fileName, int fileSizeInBytes)
		{
			Guard.ArgumentPositive(fileSizeInBytes, "fileSizeInBytes");

			using (var input = File.OpenRead(fileName))
			{
				long length = input.Length;
				int fileIndex = 1;

				var buffor = new byte[1024];

				long position = 0;
				// The position is a long, so it matches the long file length.
				while (position < length)
				{
					// Parts are numbered from 001 with three digits, appended after the full
					// original name.
					string outputFile = String.Format("{0}.{1:000}", fileName, fileIndex++);

					using (var output = File.Create(outputFile))
					{
						// Don't write more than fileSizeInBytes bytes to the current file
						int remaining = fileSizeInBytes;
						while (remaining > 0 && position < length)
						{
							// Copy a small buffer.  We could be copying up to 2GB here,
							// so make sure we update our counters.
							int toCopy = Math.Min(buffor.Length, remaining);
							// Each read is capped at 1024 bytes and at what is left for this part,
							// so a part never exceeds fileSizeInBytes.
							int bytesRead = input.Read(buffor, 0, toCopy);

							output.Write(buffor, 0, bytesRead);
							remaining -= bytesRead;
							position += bytesRead;
						}
					}

					yield return outputFile;
				}
			}
		}

		public static string GetFileNameFromPath(string fullPath)
		{
			if (string.IsNullOrEmpty(fullPath))
				return fullPath;

			// Either separator counts, whichever comes last; C:\dir/a.txt gives a.txt, and a path
			// ending in a separator gives an empty string.
			int lastIndex = Math.Max(fullPath.LastIndexOf('\\'), fullPath.LastIndexOf('/'));
			if (lastIndex == -1)
				return fullPath;

			return fullPath.Substring(lastIndex + 1, fullPath.Length - lastIndex - 1);
		}
	}
}
