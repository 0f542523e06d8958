// Stand-in for the instrument's host program: loads the SA, shows its window, passes SCPI lines and prints answers and messages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement;
using Agilent.CYVOTOR.Explorer.Applications.GPSA;
using Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel;
using Agilent.CYVOTOR.Explorer.Softkey;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Interfaces;

namespace GpsaHost
{
    public static class Host
    {
        static FeatureHost s_featureHost;
        static SoftkeyMenu2 s_softkeys;

        // Folder the SA keeps its user files in (cables, antennas, sessions). Settable before Run.
        public static string UserStoragePath { get; set; } = Path.Combine(Path.GetTempPath(), "gpsa-host");

        [STAThread]
        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--storage") UserStoragePath = args[++i];
            }
            RegisterCapabilities();
            var controller = new GPSA_FeatureController();
            if (!GPSA_UISupport.IsLicensed())
            {
                Console.Out.WriteLine("SA is not licensed");
                return 2;
            }
            return Run(controller, Console.In, Console.Out);
        }

        // Registers what the SA looks up from the host. Must run before the controller is created.
        public static void RegisterCapabilities()
        {
            if (s_featureHost != null) return;
            var reg = CapabilityRegistrar.Instance;
            var model = new ModelInfo();
            reg.Register(CapabilityRegistrar.Category.Model, 0, model);
            reg.Register(CapabilityRegistrar.Category.HW_CAPABILITY_INDEX, 0, model);
            reg.RegisterGlobal(typeof(IGPS), new NoFixGps());
            s_softkeys = new SoftkeyMenu2();
            reg.RegisterGlobal(typeof(SoftkeyMenu2), s_softkeys);
            reg.RegisterGlobal(typeof(FrontPanel), new FrontPanel());
            reg.RegisterGlobal(typeof(IArrayEditEntryHandler), new TableEditor());
            s_featureHost = new FeatureHost();
            reg.RegisterGlobal(typeof(IExplorerFeatureHost), s_featureHost);
        }

        // Everything behind the licence check: creates the SA, shows it and serves SCPI lines
        // from scpiIn until its end; answers and published messages go to scpiOut, one per line.
        public static int Run(GPSA_FeatureController controller, TextReader scpiIn, TextWriter scpiOut)
        {
            RegisterCapabilities();
            Directory.CreateDirectory(UserStoragePath);
            TextWriter output = TextWriter.Synchronized(scpiOut);
            EventHandler<QueueChangedEventArgs> printer = (s, e) => output.WriteLine(e.QueueItem.ToString());
            GuiErrorQueue.QueueChanged += printer;
            try
            {
                var session = new SessionId();
                var support = new GPSA_UISupport(controller, s_featureHost);
                IApplication app = support;
                app.Initialize();
                app.powerOnInit(session);
                var engine = new ApplicationScpiEngine(session);
                ExplorerFeatureScpi scpi = app.GetFeatureScpi(engine);
                scpi.AddFeatureScpiToEngine();
                scpi.AddOneTimeFeatureScpiToChannel();

                FeatureGuiControl saControl = app.GetCdfControl();
                IExplorerUIControl explorer = app.GetExplorerControl();
                using (Form form = BuildForm(saControl, explorer))
                {
                    s_featureHost.Form = form;
                    form.Shown += (s, e) =>
                    {
                        explorer.Activate(true, false);
                        var reader = new Thread(() =>
                        {
                            try
                            {
                                string line;
                                while ((line = scpiIn.ReadLine()) != null)
                                {
                                    string common = line.Trim().ToUpperInvariant();
                                    if (common == "*WAI" || common == "*OPC?")
                                    {
                                        // Wait, off the UI thread, until the sweeps the SA started have completed.
                                        for (int waited = 0; session.PendingOperations > 0 && waited < 60000; waited += 20)
                                            Thread.Sleep(20);
                                        if (common == "*OPC?") output.WriteLine("1");
                                        continue;
                                    }
                                    form.Invoke((Action)(() => HandleLine(line, engine, app, explorer, session, output)));
                                }
                                form.BeginInvoke((Action)form.Close);
                            }
                            catch (InvalidOperationException) { }  // window closed by the user
                        });
                        reader.IsBackground = true;
                        reader.Start();
                    };
                    form.FormClosing += (s, e) =>
                    {
                        explorer.Activate(false, false);
                        // The shared host parts outlive this window.
                        form.Controls.Remove(s_softkeys);
                        form.Controls.Remove(s_featureHost.StatusBar);
                    };
                    Application.Run(form);
                }
                app.Finalize();
                support.Dispose();
                s_featureHost.Form = null;
                output.Flush();
                return 0;
            }
            finally
            {
                GuiErrorQueue.QueueChanged -= printer;
            }
        }

        static Form BuildForm(FeatureGuiControl saControl, IExplorerUIControl explorer)
        {
            var form = new Form { Text = "SA", ClientSize = new Size(1024, 640) };
            saControl.Dock = DockStyle.Fill;
            form.Controls.Add(saControl);
            s_softkeys.Dock = DockStyle.Right;
            s_softkeys.Width = 150;
            form.Controls.Add(s_softkeys);
            var hardkeys = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            foreach (Hardkey key in Enum.GetValues(typeof(Hardkey)))
            {
                var button = new Button { Text = key.ToString(), AutoSize = true };
                button.Click += (s, e) => explorer.OnHardkeyPress(key);
                hardkeys.Controls.Add(button);
            }
            form.Controls.Add(hardkeys);
            form.Controls.Add(s_featureHost.StatusBar);
            return form;
        }

        static void HandleLine(string line, ApplicationScpiEngine engine, IApplication app, IExplorerUIControl explorer, SessionId session, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0) return;
            try
            {
                string arg;
                if (IsHostCommand(line, new[] { "MMEMORY", "MMEM", "STORE", "STOR", "FDATA", "FDAT" }, out arg))
                {
                    File.WriteAllText(arg, explorer.GetResultData(AsciiFileFormat.CSV, session));
                }
                else if (IsHostCommand(line, new[] { "MMEMORY", "MMEM", "STORE", "STOR", "STATE", "STAT" }, out arg))
                {
                    Directory.CreateDirectory(arg);
                    app.Save(arg, true, session);
                }
                else if (IsHostCommand(line, new[] { "MMEMORY", "MMEM", "LOAD", "LOAD", "STATE", "STAT" }, out arg))
                {
                    app.Recall(arg, session);
                }
                // Front-panel simulation: press a hardkey or softkey N (1-based), enter a value, list the menu.
                else if (IsHostCommand(line, new[] { "HOST", "HOST", "KEY", "KEY" }, out arg))
                {
                    explorer.OnHardkeyPress((Hardkey)Enum.Parse(typeof(Hardkey), arg, true));
                }
                else if (IsHostCommand(line, new[] { "HOST", "HOST", "SOFT", "SOFT" }, out arg))
                {
                    if (!s_softkeys.PressKey(int.Parse(arg) - 1)) output.WriteLine("ERROR: " + line + ": no enabled softkey");
                }
                else if (IsHostCommand(line, new[] { "HOST", "HOST", "ENTRY", "ENTR" }, out arg))
                {
                    if (!s_softkeys.EnterValue(arg)) output.WriteLine("ERROR: " + line + ": no active entry");
                }
                else if (line.TrimStart(':').ToUpperInvariant() == "HOST:MENU?")
                {
                    var captions = new List<string>();
                    for (int i = 0; i < s_softkeys.KeyCount; i++) captions.Add(s_softkeys.KeyCaption(i).Replace("\n", "="));
                    output.WriteLine(string.Join("|", captions));
                }
                else
                {
                    foreach (string answer in engine.Execute(line)) output.WriteLine(answer);
                }
            }
            catch (Exception ex)
            {
                output.WriteLine("ERROR: " + line + ": " + ex.Message);
            }
        }

        // Matches "[:]KW1:KW2:KW3 <argument>" with each keyword in long or short form
        // (keywords holds long,short pairs); the argument loses surrounding quotes.
        static bool IsHostCommand(string line, string[] keywords, out string arg)
        {
            arg = null;
            int space = line.IndexOfAny(new[] { ' ', '\t' });
            if (space < 0) return false;
            string[] header = line.Substring(0, space).TrimStart(':').ToUpperInvariant().Split(':');
            if (header.Length != keywords.Length / 2) return false;
            for (int i = 0; i < header.Length; i++)
            {
                if (header[i] != keywords[2 * i] && header[i] != keywords[2 * i + 1]) return false;
            }
            arg = line.Substring(space + 1).Trim().Trim('"', '\'');
            return arg.Length > 0;
        }
    }

    // The host side the SA calls back: storage folder, status icons, message display, menus.
    class FeatureHost : IExplorerFeatureHost
    {
        readonly HashSet<SystemStatusIcons> m_icons = new HashSet<SystemStatusIcons>();
        readonly SoftkeyMenuDefinition m_systemPresetMenu = new SoftkeyMenuDefinition();

        public Form Form { get; set; }
        public StatusStrip StatusBar { get; } = new StatusStrip();
        readonly ToolStripStatusLabel m_message = new ToolStripStatusLabel();
        readonly ToolStripStatusLabel m_iconLabel = new ToolStripStatusLabel();

        public FeatureHost()
        {
            StatusBar.Items.Add(m_message);
            StatusBar.Items.Add(m_iconLabel);
        }

        public BuildInfo BuildInfo { get; } = new BuildInfo(typeof(FeatureHost).Assembly.GetName().Version.ToString());
        public EasterEggStatus EasterEggStatus { get; } = new EasterEggStatus();
        public PowerStatusMonitor PowerStatus { get; } = new PowerStatusMonitor();
        public string UserStoragePath { get { return Host.UserStoragePath; } }

        public void ClearSystemStatusIconTray()
        {
            m_icons.Clear();
            OnUi(() => m_iconLabel.Text = "");
        }

        public void DisplayErrorQueueItem(StatusQueueItem item)
        {
            if (item.ScpiOnly) return;
            OnUi(() => m_message.Text = item.ToString());
        }

        public void EnableSystemStatusIcon(SystemStatusIcons icon, bool enable)
        {
            if (enable) m_icons.Add(icon); else m_icons.Remove(icon);
            string text = string.Join(" ", m_icons);
            OnUi(() => m_iconLabel.Text = text);
        }

        public SoftkeyMenuDefinition GetSystemPresetMenu()
        {
            return m_systemPresetMenu;
        }

        void OnUi(Action action)
        {
            Form form = Form;
            if (form != null && form.IsHandleCreated && form.InvokeRequired) form.BeginInvoke(action);
            else action();
        }
    }

    // No GPS receiver: the location is never read, so it is always stale.
    class NoFixGps : IGPS
    {
        public GPSLocation GPSLocation { get { return new GPSLocation(); } }

        public bool IsStale(ref GPSLocation location)
        {
            return true;
        }
    }
}
