/*
 * Error report window: it shows an exception's text, lets the user add contact details and a
 * description, and mails these with system information, the startup count and the in-memory log.
 * Sending is asynchronous, with the Send button disabled while a message is in flight. Closing the
 * window in any way shuts down the application.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using AnimeStartMenu.Debug;
using Microsoft.Win32;

namespace AnimeStartMenu.Wpf
{
    /// <summary>
    /// ReportErrorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportErrorWindow : Window
    {
        public ReportErrorWindow()
        {
            InitializeComponent();
            InitializeEvent();
        }

        public ReportErrorWindow(Exception e) : this()
        {
            // ToString keeps the exception type, message, inner exceptions and stack trace for the
            // report.
            ErrorInfoTextBox.Text = e.ToString();
        }

        private void InitializeEvent()
        {
            SendButton.Click += SendButtonOnClick;
            CloseButton.Click += (sender, args) => Close();
            Closing += (sender, args) =>
                {
                    // The close is cancelled and the whole application shut down instead, so this
                    // window is the last step after an error.
                    args.Cancel = true;
                    Application.Current.Shutdown();
                };


        }

        private void SendButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Body order: system line, startup count, contact, description, then the log after a
            // separator line; the sender's display name combines the Windows user name with the
            // contact text.
            var message = new MailMessage
                {
                    Body =
                        string.Format("{0}\r\n启动次数：{1}\r\n联系方式：{2}\r\n情形描述：{3}\r\n*******App Log*******\r\n{4}",
                            GetSystemInformationString(), App.Settings.StartUpTimes, 
                            ContactInfoTextBox.Text,
                            ConditionDescribeTextBox.Text,
                            AsmDebug.LogStringBuilder),
                        From =
                            new MailAddress("reporter@mail.example",
                                string.Format("{0}({1})", Environment.UserName, ContactInfoTextBox.Text)),
                        Subject = string.Format("梦幻快捷菜单V{0}反馈", App.GetCurrentVersion())
                };
            message.To.Add("developer@mail.example");
            var client = new SmtpClient
                {
                    Host = "smtp.126.com",
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential("reporter", "<smtp-password>"),
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Timeout = 6000
                };
            // SendCompleted is raised through the synchronization context captured by SendAsync,
            // here the UI thread, so the handler can show message boxes and touch SendButton; on
            // failure the error is shown and the button re-enabled for a retry.
            client.SendCompleted += (o, ev) =>
                {
                    message.Dispose();
                    client.Dispose();
                    if (ev.Error == null)
                        MessageBox.Show("异常信息发送成功，谢谢你的反馈，您的支持是我继续努力的动力");
                    else
                    {
                        MessageBox.Show(ev.Error.ToString());
                        SendButton.IsEnabled = true;
                    }
                };
            client.SendAsync(message,null );
            // Disabled right after the send starts so a second click cannot queue another message;
            // it stays disabled after success.
            SendButton.IsEnabled = false;
        }

       
        public string GetSystemInformationString()
        {
            object winName;
            // ProductName falls back to an empty value when the key cannot be opened.
            using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                winName = registryKey == null ? string.Empty : registryKey.GetValue("ProductName");
            // ProgramFiles(x86) exists on 64-bit Windows even for 32-bit processes, so this
            // reports the system's bitness rather than the process's.
            string bitness = Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null ? "64Bit" : "32Bit";
            var winVersion = Environment.OSVersion.Version;
            return string.Format("系统:{0} {1} {2}", winName, bitness, winVersion);
        }

    }
}
