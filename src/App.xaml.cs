using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// The program's start: it reads the product file beside the exe before the main window loads.
    /// Started with /r (at logon), it quits when the user chose not to run at startup. It owns the tray
    /// icon, which shows the main window again after closing hides it, and exits the program.
    /// </summary>
    public partial class MeltazoApplication : Application
    {
        private System.Windows.Forms.NotifyIcon TrayIcon;

        protected override void OnStartup(StartupEventArgs e)
        {
            ProductInfo.LoadProductInfo();
            if (e.Args.Contains("/r") && Meltazo.MainWindow.CheckDoNotRunAtStartupFromRegistry() == "1")
            {
                Shutdown();
                return;
            }

            base.OnStartup(e);
            new Meltazo.MainWindow().Show();
            CreateTrayIcon();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (TrayIcon != null) TrayIcon.Dispose();
            base.OnExit(e);
        }

        private Meltazo.MainWindow MeltazoWindow
        {
            get { return MainWindow as Meltazo.MainWindow; }
        }

        /// <summary>The product's tray icon (an embedded resource), or the exe's own icon.</summary>
        private void CreateTrayIcon()
        {
            System.Drawing.Icon Icon = null;
            string IconName = ProductInfo.GetNotifyIconFilename();
            Stream IconStream = (IconName != "") ? Assembly.GetExecutingAssembly().GetManifestResourceStream(IconName) : null;
            if (IconStream != null)
                Icon = new System.Drawing.Icon(IconStream);
            else if (Environment.ProcessPath != null)
                Icon = System.Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath);

            TrayIcon = new System.Windows.Forms.NotifyIcon { Icon = Icon, Text = App.AppTitle, Visible = true };
            TrayIcon.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            TrayIcon.ContextMenuStrip.Items.Add(MeltazoUtil.GetResourceString("resStrOpen"), null, (sender, args) => ShowMainWindow());
            TrayIcon.ContextMenuStrip.Items.Add(MeltazoUtil.GetResourceString("resStrExit"), null, (sender, args) => { if (MeltazoWindow != null) MeltazoWindow.AppExit(); else Shutdown(); });
            TrayIcon.DoubleClick += (sender, args) => ShowMainWindow();
        }

        private void ShowMainWindow()
        {
            if (MeltazoWindow != null) MeltazoWindow.ShowApp();
        }
    }
}
