// Stand-in for the instrument framework: the host program's softkey panel (SoftkeyMenu2) and name entry window (AlphaEditWindowControl).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.Cdf.Api;

namespace Agilent.CYVOTOR.Explorer.Softkey
{
    /// <summary>
    /// The host's softkey panel: a column of buttons for the current menu, and an entry box with Enter
    /// for the active entry key. PressKey and EnterValue drive it without a mouse.
    /// </summary>
    public class SoftkeyMenu2 : UserControl
    {
        private readonly Label m_title;
        private readonly FlowLayoutPanel m_keyPanel;
        private readonly TextBox m_entry;
        private readonly Button m_enter;
        private readonly Button m_up;
        private readonly Button m_down;
        private readonly Label m_message;
        private readonly Timer m_refreshTimer;
        private readonly List<Button> m_buttons = new List<Button>();
        private readonly Stack<SoftkeyMenuDefinition> m_history = new Stack<SoftkeyMenuDefinition>();

        /// <summary>The panel the keys report to (the last one created).</summary>
        public static SoftkeyMenu2 Active { get; private set; }

        public SoftkeyMenu2()
        {
            Width = 170;
            m_title = new Label { Dock = DockStyle.Top, Height = 36, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            m_keyPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Panel entryPanel = new Panel { Dock = DockStyle.Bottom, Height = 86 };
            m_entry = new TextBox { Left = 4, Top = 4, Width = 104 };
            m_enter = new Button { Left = 112, Top = 2, Width = 54, Height = 24, Text = "Enter" };
            m_message = new Label { Left = 4, Top = 52, Width = 162, Height = 32 };
            m_up = new Button { Left = 112, Top = 28, Width = 26, Height = 22, Text = "^" };
            m_down = new Button { Left = 140, Top = 28, Width = 26, Height = 22, Text = "v" };
            m_up.Click += (s, e) => StepValue(1);
            m_down.Click += (s, e) => StepValue(-1);
            m_enter.Click += (s, e) => OnEnterClicked();
            m_entry.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { OnEnterClicked(); e.SuppressKeyPress = true; } };
            entryPanel.Controls.Add(m_entry);
            entryPanel.Controls.Add(m_enter);
            entryPanel.Controls.Add(m_up);
            entryPanel.Controls.Add(m_down);
            entryPanel.Controls.Add(m_message);
            Controls.Add(m_keyPanel);
            Controls.Add(entryPanel);
            Controls.Add(m_title);
            m_refreshTimer = new Timer { Interval = 500 };
            m_refreshTimer.Tick += (s, e) => RefreshKeys();
            m_refreshTimer.Start();
            Active = this;
        }

        public SoftkeyMenuDefinition CurrentMenu { get; private set; }
        public CDFActiveEntryKeyDefinition ActiveEntryKey { get; private set; }

        /// <summary>Shows a menu as a top-level menu (clears the Back history).</summary>
        public void SetKeyMenu(SoftkeyMenuDefinition menu)
        {
            SetKeyMenu(menu, false, true);
        }

        /// <summary>Shows a menu; a null menu leaves the shown one.</summary>
        public void SetKeyMenu(SoftkeyMenuDefinition menu, bool userKeyPress, bool clearHistory)
        {
            if (menu == null) return;
            if (clearHistory) m_history.Clear();
            Show(menu, userKeyPress);
        }

        /// <summary>Presses key N (0-based) of the current menu; false if there is no enabled key there.</summary>
        public bool PressKey(int index)
        {
            SoftkeyDefinition key = KeyAt(index);
            if (key == null || !key.ButtonEnabled) return false;
            key.KeyPress(index);
            return true;
        }

        /// <summary>Enters a value (units like MHz, ms, dBm allowed) for the active entry key; false if no key takes a value.</summary>
        public bool EnterValue(string text)
        {
            if (ActiveEntryKey == null) return false;
            ActiveEntryKey.EnterValue(text);
            RefreshKeys();
            return true;
        }

        /// <summary>Steps the active entry's value up (+1) or down (-1); false if there is no active entry key with a step.</summary>
        public bool StepValue(int steps)
        {
            if (ActiveEntryKey == null || !ActiveEntryKey.Step(steps)) return false;
            RefreshKeys();
            return true;
        }

        /// <summary>The label and value shown on key N of the current menu ("" for an empty slot).</summary>
        public string KeyCaption(int index)
        {
            SoftkeyDefinition key = KeyAt(index);
            if (key == null) return "";
            string label = SoftkeyDefinition.DisplayText(key.Label);
            string value = key.ValueText;
            if (key is CDFActiveEntryKeyDefinition && !key.ShowValueOnKey && !(key is AutoManualValueKeyDefinition)) value = null;
            return value == null ? label : label + "\n" + value;
        }

        public int KeyCount { get { return CurrentMenu == null ? 0 : CurrentMenu.KeyDefs.Length; } }

        public SoftkeyDefinition KeyAt(int index)
        {
            if (CurrentMenu == null || index < 0 || index >= CurrentMenu.KeyDefs.Length) return null;
            return CurrentMenu.KeyDefs[index];
        }

        internal void ShowSubMenu(SoftkeyMenuDefinition menu)
        {
            if (menu == null) return;
            if (CurrentMenu != null) m_history.Push(CurrentMenu);
            Show(menu, true);
        }

        internal void GoBack()
        {
            if (m_history.Count > 0) Show(m_history.Pop(), true);
        }

        internal void SetActiveEntry(CDFActiveEntryKeyDefinition key)
        {
            if (ActiveEntryKey != key) CloseActiveEntry();
            ActiveEntryKey = key;
            m_message.Text = "";
            RefreshKeys();
        }

        internal void CloseActiveEntry()
        {
            CDFActiveEntryKeyDefinition key = ActiveEntryKey;
            ActiveEntryKey = null;
            key?.OnEntryClosed();
        }

        private void Show(SoftkeyMenuDefinition menu, bool userKeyPress)
        {
            SoftkeyMenuDefinition old = CurrentMenu;
            CloseActiveEntry();
            CurrentMenu = menu;
            RefreshKeys();
            if (old != null && old != menu) old.RaiseActivation(false, userKeyPress);
            menu.RaiseActivation(true, userKeyPress);
        }

        private void OnEnterClicked()
        {
            try
            {
                if (!EnterValue(m_entry.Text)) m_message.Text = "No active entry";
                else m_entry.Text = "";
            }
            catch (FormatException ex)
            {
                m_message.Text = ex.Message;
            }
        }

        /// <summary>Redraws the key captions from the current values.</summary>
        public void RefreshKeys()
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshKeys));
                return;
            }
            int n = KeyCount;
            while (m_buttons.Count < n)
            {
                int index = m_buttons.Count;
                Button b = new Button { Width = KeyWidth, Height = 52 };
                b.Click += (s, e) => PressKeyFromButton(index);
                m_buttons.Add(b);
                m_keyPanel.Controls.Add(b);
            }
            for (int i = 0; i < m_buttons.Count; i++)
            {
                Button b = m_buttons[i];
                SoftkeyDefinition key = KeyAt(i);
                b.Visible = i < n;
                b.Text = KeyCaption(i);
                b.Enabled = key != null && key.ButtonEnabled;
                bool highlight = key != null && (key.Selected || key == ActiveEntryKey);
                b.BackColor = highlight ? System.Drawing.Color.LightSteelBlue : System.Drawing.SystemColors.Control;
            }
            m_title.Text = ActiveEntryKey == null ? "" : SoftkeyDefinition.DisplayText(ActiveEntryKey.Label) + ": " + ActiveEntryKey.ValueText;
        }

        private int KeyWidth { get { return Math.Max(60, m_keyPanel.ClientSize.Width - 8); } }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_keyPanel == null) return;
            foreach (Button b in m_buttons) b.Width = KeyWidth;
            m_enter.Left = Width - m_enter.Width - 4;
            m_down.Left = Width - m_down.Width - 4;
            m_up.Left = m_down.Left - m_up.Width - 2;
            m_entry.Width = Math.Max(40, m_enter.Left - 8);
            m_message.Width = Width - 8;
        }

        private void PressKeyFromButton(int index)
        {
            try
            {
                PressKey(index);
            }
            catch (Exception ex)
            {
                m_message.Text = ex.Message;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_refreshTimer.Dispose();
                if (Active == this) Active = null;
            }
            base.Dispose(disposing);
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public delegate bool ConfirmationKeyDelegate(string name, string extension);

    /// <summary>A small dialog to edit a file or folder name; ConfirmationKey vetoes a name (returns true when it is taken).</summary>
    public class AlphaEditWindowControl : Form
    {
        private readonly Label m_prompt;
        private readonly TextBox m_text;
        private readonly Label m_message;
        private string m_extension = "";

        public AlphaEditWindowControl()
        {
            Width = 420;
            Height = 170;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_prompt = new Label { Left = 8, Top = 8, Width = 390, Height = 20 };
            m_text = new TextBox { Left = 8, Top = 32, Width = 390 };
            m_message = new Label { Left = 8, Top = 58, Width = 390, Height = 20 };
            Button done = new Button { Left = 238, Top = 88, Width = 76, Text = "Done" };
            Button cancel = new Button { Left = 322, Top = 88, Width = 76, Text = "Cancel", DialogResult = DialogResult.Cancel };
            done.Click += (s, e) => OnDone();
            Controls.AddRange(new Control[] { m_prompt, m_text, m_message, done, cancel });
            AcceptButton = done;
            CancelButton = cancel;
        }

        public event ConfirmationKeyDelegate ConfirmationKey;
        public bool ShowDeviceIcon { get; set; }
        public bool ShowFolderIcon { get; set; }
        public SessionId Session { get; private set; }
        public string VetoFile { get; private set; }
        public string[] VetoList { get; private set; }

        /// <summary>The name entered (without extension).</summary>
        public string FileName { get { return m_text.Text.Trim(); } }

        public void Initialize(string title, SessionId session, string prompt, string fullPath, string noDialogFullPath,
            string extension, string initialText, string vetoFile, string[] vetoList, string helpText)
        {
            Text = title;
            Session = session;
            m_prompt.Text = prompt;
            m_extension = extension ?? "";
            m_text.Text = initialText ?? "";
            VetoFile = vetoFile;
            VetoList = vetoList;
        }

        /// <summary>Accepts the name unless it is empty, vetoed or reported as taken by ConfirmationKey.</summary>
        public bool Confirm()
        {
            string name = FileName;
            bool taken = name.Length == 0
                || (!string.IsNullOrEmpty(VetoFile) && string.Equals(name, VetoFile, StringComparison.OrdinalIgnoreCase))
                || (VetoList != null && Array.IndexOf(VetoList, name) >= 0)
                || (ConfirmationKey != null && ConfirmationKey(name, m_extension));
            m_message.Text = taken ? "'" + name + "' cannot be used." : "";
            return !taken;
        }

        private void OnDone()
        {
            if (Confirm()) DialogResult = DialogResult.OK;
        }
    }
}
