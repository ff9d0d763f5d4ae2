/*
 * Checks a web API for a newer version and either downloads an update archive or launches the main
 * program. The constructor calls the version check at once. If the server version is higher and
 * the user accepts the UpdateWindow dialog, a zip is streamed into a FileDownload folder under the
 * application base. Otherwise the main executable is started and the process exits. While
 * downloading, a background response callback writes the file and a thread-pool loop samples the
 * speed, both through bindable properties. The window is its own DataContext. Once every byte has
 * arrived, an external UnZiper.exe receives the zip path and this process ends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace Update
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged so that bindings against this window (its own DataContext)
        /// refresh; nothing happens when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Local version. It is compared with the server's version number and also appended to the
        /// download-URL request and passed to the main executable.
        /// </summary>
        double ver = 5;
        WebClient client;
        /// <summary>
        /// Byte count at the previous speed sample, used by InitSpeed as the baseline for the next
        /// delta.
        /// </summary>
        long downloadedBytes = 0;
        /// <summary>
        /// Read buffer size per loop iteration: 102400 bytes.
        /// </summary>
        int readBytes = 1024 * 100;
        
        public MainWindow()
        {
            // The version check runs inside the constructor, so the update dialog and any process
            // launch or exit happen before the window is shown.
            InitializeComponent();
            this.DataContext = this;
            CheckUpdate();
        }
        private void CheckUpdate()
        {
            // A false result covers "no update", "user declined" and "check failed"; in each case
            // the main program is launched and this process exits.
            if (CheckeUpdate())
            {
                StartDown();
            }
            else
            {
                StartExe();
                Environment.Exit(Environment.ExitCode);
            }
        }
        public bool CheckeUpdate()
        {
            string returnData = "";
            try
            {
                WebClient client = new WebClient();
                returnData = client.DownloadString("http://api.vendor.example/api/user/ChcekMainFile");
                // The endpoint returns a bare number. A reply that does not parse throws into the
                // catch below, which reports failure and returns false.
                if (Convert.ToDouble(returnData) > ver)
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    returnData = client.DownloadString("http://api.vendor.example/api/user/ChcekMainFileInfo");
                    // The info reply is read dynamically; its content and ver fields feed the
                    // dialog text and displayed version.
                    dynamic json = JsonConvert.DeserializeObject(returnData);
                    string content = json.content;
                    double tempVer = json.ver;
                    UpdateWindow update = new UpdateWindow(content, tempVer);
                    bool? b = update.ShowDialog();
                    // Only an explicit false declines. A null dialog result falls through and
                    // returns true, so the download starts.
                    if (b == false)
                    {
                        return false;
                    }
                    return true;
                }
            }
            catch { MessageBox.Show("检测更新失败！"); }
            return false;
        }
        #region 下载进度百分比以及下载速度
        private string _downloadUrl;

        public string DownloadUrl
        {
            get { return _downloadUrl; }
            set { _downloadUrl = value; OnPropertyChanged("DownloadUrl"); }
        }
        private long _downloadBytes;
        /// <summary>
        /// 已下载字节数
        /// </summary>
        public long DownloadBytes
        {
            get { return _downloadBytes; }
            // Assigning Progress only raises its change notification; the stored value is ignored
            // because the Progress getter recomputes from the byte counts.
            set { _downloadBytes = value; OnPropertyChanged("DownloadBytes"); Progress = 0; }
        }

        private long _totalBytes;


        /// <summary>
        /// 文件总字节数
        /// </summary>
        public long TotalBytes
        {
            get { return _totalBytes; }
            set { _totalBytes = value; OnPropertyChanged("TotalBytes"); }
        }

        private bool _isDownloading;
        /// <summary>
        /// 是否正在下载
        /// </summary>
        public bool IsDownloading
        {
            get { return _isDownloading; }
            set { _isDownloading = value; OnPropertyChanged("IsDownloading"); }
        }

        /// <summary>
        /// 下载进度
        /// </summary>
        public double Progress
        {
            // Whole percent, floored: 512000 of 1024000 bytes gives 50. It is computed on every
            // read rather than stored.
            get { return Math.Floor(DownloadBytes * 100.0 / TotalBytes); }
            set { progress = value; OnPropertyChanged("Progress"); }
        }
        double progress = 0;

        private double _speed;
        /// <summary>
        /// 下载速度，单位 KB/S
        /// </summary>
        public double Speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                OnPropertyChanged("Speed");
            }
        }





        private bool _isCompleted;
        /// <summary>
        /// 是否已完成下载
        /// </summary>
        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { _isCompleted = value; OnPropertyChanged("IsCompleted"); }
        }

        private string _fileName;
        /// <summary>
        /// 文件完整路径
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// 获取压缩包的下载链接
        /// </summary>
        /// <returns></returns>
        private string GetDownloadUrl()  
        {
            client = new WebClient();
            // The server is asked for the archive URL matching the current local version; the
            // response body itself is the URL.
            var url = "http://api.vendor.example/api/user/DownLoad/mainfile/"+ver;
            url = client.DownloadString(url);
            return url;
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDown()
        {
            try
            {
                DownloadUrl = GetDownloadUrl();
                if (!Directory.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\FileDownload"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\FileDownload");
                }
                // Tick count makes each download file name unique, e.g.
                // FileDownload\638000000000000000.zip.
                FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\FileDownload\\" + DateTime.Now.Ticks.ToString() + ".zip";
                this.StartDownload();
            }
            catch
            {
                // Any failure fetching the URL or creating the folder stops the speed loop and the
                // download flag before the message appears.
                PauseDownload();
                MessageBox.Show("下载更新失败！");
            }
        }


        




        /// <summary>
        /// 进度改变时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Copies the WebClient's progress into the bindable properties; each DownloadBytes
            // assignment also triggers a Progress notification.
            TotalBytes = e.TotalBytesToReceive;
            DownloadBytes = e.BytesReceived;
        }
        /// <summary>
        /// 下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            IsDownloading = false;
            Speed = 0;
            // A cancelled transfer leaves IsCompleted false, so the speed sampler and the
            // completion state stay unset.
            if (!e.Cancelled)//如果下载没有被取消
            {
                IsCompleted = true;

            }

        }
        #endregion

        /// <summary>
        /// 下载速度
        /// </summary>
        /// <param name="milliseconds">间隔时间</param>
        public void InitSpeed(int milliseconds)
        {
            // Sampling stops after completion, while not downloading, or for a non-positive
            // interval, which would otherwise divide by zero.
            if (IsCompleted) return;
            //正在下载
            if (!IsDownloading) return;
            //时间不为0
            if (milliseconds <= 0) return;
            // The lock is static, so all instances share it.
            lock (syncObject)
            {
                //KB/s
                long byteIncreased = DownloadBytes - downloadedBytes;
                // Bytes per second from the delta, then converted to KB rounded up. For example,
                // 51200 new bytes in 200 ms gives 256000 B/s, and 256000 / 1024 = 250 KB/s.
                Speed = byteIncreased * 1000.0 / milliseconds;
                Speed = Math.Ceiling(Speed / 1024);
                downloadedBytes = DownloadBytes;
            }

        }
        static object syncObject = new object();

        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDownload()
        {
            // Must be set before GetSpeed, whose loop exits at once while IsDownloading is false.
            IsDownloading = true;
            GetSpeed();
            var request = (HttpWebRequest)WebRequest.Create(DownloadUrl);
            //跳过已经下载的数据
            if (DownloadBytes > 0)
            {
                // A Range header is sent only when bytes were already counted; a fresh start
                // requests the whole file.
                request.AddRange(DownloadBytes);
            }
            request.BeginGetResponse(ar =>
            {
                try
                {
                    var response = request.EndGetResponse(ar);
                    //只执行一次，设置文件总字节数
                    if (TotalBytes <= 0) TotalBytes = response.ContentLength;
                    using (var fs = new FileStream(FileName, System.IO.FileMode.OpenOrCreate))
                    {
                        using (var stream = response.GetResponseStream())
                        {
                            // Clearing IsDownloading from another thread (PauseDownload, Complete)
                            // ends this loop after the current read.
                            while (IsDownloading)
                            {
                                byte[] bytes = new byte[readBytes];
                                //读取流
                                var read = stream.Read(bytes, 0, bytes.Length);

                                //当实际读取的字节数大于0时
                                if (read > 0)
                                {
                                    fs.Write(bytes, 0, read);
                                    DownloadBytes += read;
                                }

                                //已收到全部字节，或长度未知而流已结束
                                if (DownloadBytes == TotalBytes || (read <= 0 && TotalBytes < 0))
                                {
                                    // Finishes on an exact byte match, or at end of stream when
                                    // the length was unknown. Complete normally exits the process
                                    // through UnZip.
                                    fs.Dispose();
                                    Complete();
                                }
                                else if (read <= 0)
                                {
                                    //连接在全部字节到达之前关闭
                                    throw new EndOfStreamException();
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Runs on the response callback thread. Any I/O error or early end of stream
                    // stops the sampler and reports failure.
                    PauseDownload();
                    MessageBox.Show("下载更新失败！");
                }
            }, null);
        }

        /// <summary>
        /// 完成下载
        /// </summary>
        public void Complete()
        {
            IsCompleted = true;
            IsDownloading = false;
            Speed = 0;
            // Unzipping is the final step; UnZip ends the process once the extractor starts.
            UnZip();
        }


        /// <summary>
        /// 暂停下载
        /// </summary>
        public void PauseDownload()
        {
            IsDownloading = false;
            Speed = 0;
        }


        private void GetSpeed()
        {

            // Runs on a pool thread, sampling every 200 ms until IsDownloading turns false.
            System.Threading.ThreadPool.QueueUserWorkItem(o =>
            {
                int milliseconds = 200;
                //每200毫秒获取一次速度
                while (IsDownloading)
                {
                    InitSpeed(milliseconds);
                    System.Threading.Thread.Sleep(milliseconds);
                }
            });
        }



        private void UnZip()
        {
            // The base directory is resolved through GetParent and then Parent from the
            // application base; UnZiper.exe is expected in its Update subfolder.
            string rootFilePath = System.IO.Directory.GetParent(AppDomain.CurrentDomain.SetupInformation.ApplicationBase).Parent.FullName;
            ProcessStartInfo Info = new ProcessStartInfo();
            Info.FileName = rootFilePath + @"\Update"+ @"\UnZiper.exe";
            // Spaces are replaced with '*' so the unquoted path reaches the extractor as a single
            // argument token.
            Info.Arguments = FileName.Replace(" ", "*");
            Info.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                Process.Start(Info);
            }
            catch (System.ComponentModel.Win32Exception)
            {

                // If the extractor cannot be started, the method returns without exiting, leaving
                // the window open.
                MessageBox.Show(string.Format("系统找不到指定的文件。\r{0}", Info.FileName));
                return;
            }
            // This process exits right after launching the extractor.
            Environment.Exit(Environment.ExitCode);
            Process.GetCurrentProcess().Kill();
        }
        private void StartExe()
        {
            string rootFilePath = System.IO.Directory.GetParent(AppDomain.CurrentDomain.SetupInformation.ApplicationBase).Parent.FullName;
            ProcessStartInfo Info = new ProcessStartInfo();
            // The local version number is handed to the main program as its only argument.
            Info.Arguments = ver.ToString();
            Info.FileName = rootFilePath + @"\齐论工具箱.exe";
            try
            {
                Process.Start(Info);
            }
            catch (System.ComponentModel.Win32Exception)
            {

                MessageBox.Show(string.Format("系统找不到指定的文件。\r{0}", Info.FileName));
            }
        }

        [Serializable]
        public class UrlModel
        {
            private string v;

            private string d;

            public string D
            {
                get
                {
                    return d;
                }

                set
                {
                    d = value;
                }
            }

            public string V
            {
                get
                {
                    return v;
                }

                set
                {
                    v = value;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between minimized and normal.
            this.WindowState = (this.WindowState == WindowState.Minimized) ? WindowState.Normal : WindowState.Minimized;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing the window does not stop a download already running on a background thread.
            this.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //以下处理鼠标左键按下之后实现窗体拖动.  
            if (e.LeftButton == MouseButtonState.Pressed) this.DragMove();
        }

        private void btnMinWindow_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
    }



}
