/*
 * Updates an installed application from a zip archive whose path arrives as the first command-line
 * argument. Main stops two named processes and stores the path in FileName. UnZip() stops those
 * processes again and extracts the archive into a tempExe staging folder through UnZipFile and the
 * UnZip overloads. CopyFolderTo then merges that folder into rootFilePath, after which the staging
 * folder and archive are deleted and IGalnoMex.exe is started from the parent of the base
 * directory. With no argument nothing is extracted or restarted.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace UnZiper
{
    public class Program
    {
        /// <summary>
        /// Carries the archive path from Main to UnZip(); it stays empty when no argument is given,
        /// and UnZip() is then never called.
        /// </summary>
        private static string FileName = string.Empty;

        private static void Main(string[] args)
        {
            // Stopping both processes before anything else keeps their files from being locked
            // while they are overwritten.
            KillProcess("齐论工具箱");
            KillProcess("IGalnoMex");
            if (args.Length != 0)
            {
                string fileName = args[0];
                FileName = fileName.Replace("*", " ");

                UnZip();
            }
            Console.WriteLine("解压程序执行完成！");
        }

        /// <summary>
        /// 解压更新压缩文件
        /// </summary>
        private static void UnZip()
        {
            try
            {
                // This is one level above the folder IGalnoMex.exe is restarted from. The extracted
                // files are copied here, not next to the restarted executable.
                string rootFilePath = Directory.GetParent(AppDomain.CurrentDomain.SetupInformation.ApplicationBase).Parent.FullName;
                // The archive is extracted into this folder first, and its contents are later
                // merged into rootFilePath.
                string tempFilePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\tempExe";

                KillProcess("齐论工具箱");
                KillProcess("IGalnoMex");

                // Passing false keeps any tempExe left by an earlier run, so its old files are
                // merged with the new ones and copied as well.
                UnZipFile(FileName, tempFilePath, false);

                System.Threading.Thread.Sleep(1000);

                // UnZipFile creates this folder whenever the archive exists, so it is missing only
                // when there was no archive and no earlier leftover. The restart below runs either
                // way.
                if (Directory.Exists(tempFilePath))
                {
                    CopyFolderTo(tempFilePath, rootFilePath);

                    Directory.Delete(tempFilePath, true);
                    // The archive is deleted only after its contents have been copied.
                    File.Delete(FileName);
                }

                ProcessStartInfo p = new ProcessStartInfo();
                p.FileName = Directory.GetParent(AppDomain.CurrentDomain.SetupInformation.ApplicationBase).FullName + "\\IGalnoMex.exe";
                try
                {
                    Process.Start(p);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // When the executable cannot be started, the message shows the path and the
                    // method returns; Main then prints its completion line.
                    MessageBox.Show(string.Format("系统找不到指定的文件。\r{0}", p.FileName));
                    return;
                }

                Environment.Exit(Environment.ExitCode);
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                // An exception from extracting, copying or deleting lands here, and the restart is
                // skipped.
                MessageBox.Show("文件解压失败：" + ex.Message + "::" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false when the archive is missing or an exception escapes the read loop. A
        /// non-empty password is applied before any entry is read. Entries that resolve outside
        /// zipedFolder, and files whose existing copy cannot be deleted, are skipped without
        /// changing the result.
        /// </summary>
        public static bool UnZip(string fileToUnZip, string zipedFolder, string password)
        {
            bool result = true;
            ZipInputStream zipInputStream = null;
            ZipEntry zipEntry = null;
            if (!File.Exists(fileToUnZip))
            {
                return false;
            }
            if (!Directory.Exists(zipedFolder))
            {
                Directory.CreateDirectory(zipedFolder);
            }
            try
            {
                using (zipInputStream = new ZipInputStream(File.OpenRead(fileToUnZip)))
                {
                    if (!string.IsNullOrEmpty(password))
                    {
                        zipInputStream.Password = password;
                    }
                    while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                    {
                        if (!string.IsNullOrEmpty(zipEntry.Name))
                        {
                            string entryPath = Path.Combine(zipedFolder, zipEntry.Name);
                            // Converting the zip's '/' separators to '\' lets the EndsWith check
                            // below and IsInsideFolder see a single form.
                            entryPath = entryPath.Replace('/', '\\');
                            // An entry named "../x.dll" resolves outside zipedFolder and is
                            // skipped.
                            if (!IsInsideFolder(zipedFolder, entryPath))
                            {
                                continue;
                            }
                            // A directory entry has a name ending in '/', which the Replace above
                            // has turned into '\'.
                            if (entryPath.EndsWith("\\"))
                            {
                                Directory.CreateDirectory(entryPath);
                            }
                            else
                            {
                                if (File.Exists(entryPath))
                                {
                                    try
                                    {
                                        File.Delete(entryPath);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                // An archive may hold a file without an entry for its folder.
                                Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                                using (FileStream fileStream = File.Create(entryPath))
                                {
                                    int size = 2048;
                                    byte[] buffer = new byte[size];
                                    while (true)
                                    {
                                        // Read returns 0 at the end of the current entry, not the
                                        // whole archive, so this loop copies exactly one entry.
                                        size = zipInputStream.Read(buffer, 0, buffer.Length);
                                        if (size <= 0)
                                        {
                                            break;
                                        }
                                        fileStream.Write(buffer, 0, size);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Files already written stay on disk; result only reports that extraction stopped.
                result = false;
            }
            finally
            {
                if (zipInputStream != null)
                {
                    zipInputStream.Close();
                    zipInputStream.Dispose();
                }
                if (zipEntry != null)
                {
                    zipEntry = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // GetFullPath collapses ".." segments before the comparison. The trailing separator
            // keeps "C:\a\temp" from matching a sibling path such as "C:\a\tempX\f".
            string basePath = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The comparison ignores case, matching how Windows compares paths.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        public static bool UnZip(string fileToUnZip, string zipedFolder)
        {
            return UnZip(fileToUnZip, zipedFolder, null);
        }

        /// <summary>
        /// Reports each outcome in a message box. A true isupdate deletes filepath first, so
        /// extraction starts from an empty folder.
        /// </summary>
        public static void UnZipFile(string zipFilePath, string filepath, bool isupdate)
        {

            if (isupdate)
            {
                if (Directory.Exists(filepath))
                {
                    Directory.Delete(filepath, true);
                }
            }
            //检查要解压缩的文件是否存在  

            if (!File.Exists(zipFilePath))
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Cannot find file '{0}'", zipFilePath));
                return;
            }

            if (File.Exists(zipFilePath))
            {
                if (!Directory.Exists(filepath)) Directory.CreateDirectory(filepath);

                // Runs the overload with a null password, so no password is set on the stream.
                bool isSuccess = UnZip(zipFilePath, filepath);
                if (!isSuccess)
                {
                    System.Windows.Forms.MessageBox.Show("更新失败");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("更新成功");
                }

            }
        }
        /// <summary>
        /// 拷贝文件夹到目标文件
        /// </summary>
        /// <param name="directorySource"></param>
        /// <param name="directoryTarget"></param>
        private static void CopyFolderTo(string directorySource, string directoryTarget)
        {

            // Merges directorySource into directoryTarget recursively. Files with the same name
            // are overwritten, and other target files are left in place.
            if (!Directory.Exists(directoryTarget))
            {
                Directory.CreateDirectory(directoryTarget);
            }
            var directoryInfoSource = new DirectoryInfo(directorySource);

            var fileArraySource = directoryInfoSource.GetFiles();
            foreach (FileInfo file in fileArraySource)
            {
                try
                {
                    string tarFilePath = Path.Combine(directoryTarget, file.Name);
                    if (File.Exists(tarFilePath))
                    {
                        File.Delete(tarFilePath);
                    }
                    // Errors on single files are swallowed, so the copy continues and the caller
                    // cannot tell which files were skipped.
                    file.CopyTo(tarFilePath, true);
                }
                catch
                { }
            }

            var directoryArraySource = directoryInfoSource.GetDirectories();
            foreach (DirectoryInfo dirInfoSource in directoryArraySource)
            {
                try
                {
                    // Each subfolder is copied into the target subfolder of the same name; an
                    // error there skips only that subtree.
                    CopyFolderTo(Path.Combine(directorySource, dirInfoSource.Name), Path.Combine(directoryTarget, dirInfoSource.Name));
                }
                catch
                { }
            }
        }


        /// <summary>
        /// 根据名称关闭进程
        /// </summary>
        /// <param name="processName"></param>
        private static void KillProcess(string processName)
        {
            // Every running process with this name (given without ".exe") is asked to close its
            // main window and is then killed straight away, without waiting. A similar success
            // line is printed even when no process was found.
            try
            {
                //获取打开进程集合
                Process[] process = Process.GetProcessesByName(processName);

                if (process.Length != 0)
                {
                    //循环实例
                    for (int i = 0; i < process.Length; i++)
                    {
                        //关闭进程所在实例
                        process[i].CloseMainWindow();
                        process[i].Kill();
                        Console.WriteLine("进程 {0}已被成功关闭", processName);
                    }
                }
                else
                {
                    Console.WriteLine("进程 {0} 已被成功关闭!", processName);
                }
            }
            catch (Exception er)
            {
                // Errors are only written to the console, so the update continues past a process
                // that could not be stopped.
                Console.WriteLine(string.Format("结束进程{0}出错！" + er.StackTrace, processName));
            }
        }
    }
}
