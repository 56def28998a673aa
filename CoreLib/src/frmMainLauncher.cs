/*
 * Runs the main launcher window. It fades in over the loading form, moves to the configured
 * screen, registers Ctrl+Alt hotkeys and then starts a countdown that hands control to the
 * launcher worker. Start and stop go through timerStart and the shared
 * Interpreter.Instance.Working flag: StartScript enables the timer, and timerStart_Tick counts
 * pauseBeforeStart down once a second and calls launcher.Start at zero. StopScript clears the flag
 * and the timer. timerLog polls the shared log object to refresh the panels and folds the log back
 * down after the mouse has left it. Service and restore dialogs sit behind an optional PIN.
 */
using CommonLib;
using CommonLib.Monitoring;
using Launcher;
using CSCS_lib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CoreLib.Properties;

namespace CoreLib
{
    public class frmMainLauncher : Form
    {
        /// <summary>
        /// Settings supplied by the caller. They drive colours, screen placement, full-screen mode,
        /// restore/debug flags and the PIN check.
        /// </summary>
        LauncherConfig Config;
        /// <summary>
        /// Shared log object. timerLog_Tick polls LogText, State, AllStates, Progress and
        /// MaxProgress on it instead of being notified of changes.
        /// </summary>
        LauncherLog Log;
        /// <summary>
        /// Loading window shown before this form. frmMainLauncher_Shown tells it to start hiding
        /// once the fade-in ends.
        /// </summary>
        frmLoading formLoading;
        /// <summary>
        /// Worker created in frmMainLauncher_Load. timerStart_Tick calls its Start method when the
        /// countdown reaches zero.
        /// </summary>
        LauncherWorker launcher;

        /// <summary>
        /// Пауза перед запуском скрипта
        /// </summary>
        int pauseBeforeStart;

        /// <summary>
        /// Максимальное время паузы перед запуском
        /// </summary>
        int maxStartPause = 3;
        /// <summary>
        /// True while the left button is held on the resize strip or the log panel. It gates
        /// ResizeLogMouseMove and also stops the states box from jumping to its end on refresh.
        /// </summary>
        bool mouseClickLog;
        /// <summary>
        /// Параметры запуска
        /// </summary>
        string[] startArgs = new string[0]; // если нет аргументов
        /// <summary>
        /// Старая точка Y при перетаскивании вверх\вниз лога.
        /// </summary>
        int oldY;

        /// <summary>
        /// максимальная часть окна из n, где может располагаться лог.
        /// Нужно чтобы сам лог не закрывал панельку с кнопками.
        /// </summary>
        float maxLogHeightPart = 0.8f; // максимальная доля высоты окна в долях от 1, которая может быть у лога.
        /// <summary>
        /// частота сброса лога в окне (когда указатель ушел с панели лога прокручивается в конец).
        /// </summary>
        TimeSpan tsLogScrollPeriod = new TimeSpan(0, 0, 3);
        /// <summary>
        /// Set when the pointer leaves the log area, together with dtMouseLeaveLog. timerLog_Tick
        /// collapses the log once tsLogScrollPeriod has passed since then.
        /// </summary>
        bool mouseLeavedLog;
        DateTime dtMouseLeaveLog;
        DateTime dtLicenseCheck;

        /// <summary>
        /// Registered in frmMainLauncher_Load and disposed in frmMainLauncher_FormClosing. Its
        /// KeyPressed event is routed to HookKey_KeyPressed.
        /// </summary>
        KeyboardHook hookKey = new KeyboardHook(); // менеджер клавиатурных хуков

        /// <summary>
        /// Количество кликов по логотипу
        /// </summary>
        int ClickEgg = 0;

        /// <summary>
        /// Owns the timers created in InitializeComponent so that Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TextBox txtLog;
        private Label lblState;
        /// <summary>
        /// Refresh timer, enabled in frmMainLauncher_Load. It keeps the designer's default interval
        /// because none is set here.
        /// </summary>
        private Timer timerLog;
        private TableLayoutPanel panelLogBig;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel panelButtons;
        private TextBox txtStates;
        private ProgressBar progressMain;
        private TableLayoutPanel tableLayoutPanel3;
        private PictureBox picMain;
        private PictureBox picAnimation;
        private TableLayoutPanel tableLayoutPanel6;
        private Button btnHelper;
        /// <summary>
        /// Countdown timer. Its interval is 3000 in the designer but is set to 1000 in
        /// frmMainLauncher_Load, so each tick removes one second of pauseBeforeStart.
        /// </summary>
        public Timer timerStart;
        private Timer timerInfo;
        private Label lblPhone;
        private Label lblTime;
        private Button btnRestoreMode;
        private Label lblMode;
        private Button btnTV;
        private Button button1;
        private Button btnLogResize;
        /// <summary>
        /// Root three-row layout. RowStyles[2] is the log row, whose absolute height the resize
        /// handlers and timerLog_Tick change, with 200 as the collapsed height.
        /// </summary>
        private TableLayoutPanel panelMain;

        /// <summary>
        /// Fields are stored before InitializeComponent runs. SetStyle runs after it, so the
        /// configured colours and logo replace the designer defaults.
        /// </summary>
        public frmMainLauncher(LauncherConfig config, LauncherLog log, frmLoading formloading, string[] args)
        {
            Config = config;
            Log = log;
            formLoading = formloading;

            Log.PrintLog(null, LogLevel.Info, "Main window initialization...");
            InitializeComponent();

            this.DoubleBuffered = true;
            // Double buffering is also switched on for the log box and button panel, which are
            // redrawn often during log updates and resize animation.
            txtLog.DoubleBuffered(true);
            panelButtons.DoubleBuffered(true);
            // Cleared so that frmMainLauncher_Load can append one line per active mode.
            lblMode.Text = "";

            SetStyle();
        }

        /// <summary>
        /// Установить стиль окна - цвета, картинки и т.д.
        /// </summary>
        private void SetStyle()
        {
            lblPhone.Text = Config.VisualConfig.PhoneString;
            panelMain.BackColor = Color.White;
            panelLogBig.BackColor = Config.VisualConfig.ColorMain;
            tableLayoutPanel3.BackColor = Color.White;
            tableLayoutPanel4.BackColor = Color.White;
            panelButtons.BackColor = Config.VisualConfig.ColorMain;
            tableLayoutPanel6.BackColor = Color.White;
            txtLog.BackColor = Config.VisualConfig.ColorMain;
            txtLog.ForeColor = Config.VisualConfig.ColorSecond;
            btnHelper.BackColor = Config.VisualConfig.ColorSecond;
            btnRestoreMode.BackColor = Config.VisualConfig.ColorSecond;
            btnLogResize.BackColor = Config.VisualConfig.ColorMain;
            // The resize strip's border is drawn 20% lighter than the main colour so the strip
            // stays visible against the log panel.
            btnLogResize.FlatAppearance.BorderColor = ControlPaint.Light(Config.VisualConfig.ColorMain, 0.2f);
            lblMode.ForeColor = Config.VisualConfig.ColorWarning;
            lblPhone.ForeColor = Config.VisualConfig.ColorMain;
            lblTime.ForeColor = Config.VisualConfig.ColorMain;

            picMain.Image = Config.VisualConfig.LogoImage;
        }
        /// <summary>
        /// Fades the form in from the Opacity of 0 set in InitializeComponent, in 0.02 steps (about
        /// 51 steps). Each step pumps messages so it repaints. TopMost is held only for the fade so
        /// the window comes up above the loading form, then released.
        /// </summary>
        private void frmMainLauncher_Shown(object sender, EventArgs e)
        {
            TopMost = true; // показать окно поверх всех остальных
            if (Config.EnableVisualEffects)
            {
                for (double i = 0; i <= 1; i += 0.02)
                {
                    this.Opacity = i;
                    System.Threading.Thread.Sleep(1);
                    Application.DoEvents();
                }
            }
            this.Opacity = 1;
            // The loading form is updated through its own BeginInvoke, so the Hidding flag is set
            // on that form's message loop.
            formLoading.BeginInvoke((MethodInvoker)(() => { formLoading.Hidding = true; })); // начать скрывать окно загрузки.
            Application.DoEvents();
            TopMost = false; // перестать показывать окно поверх всех остальных

        }
        /// <summary>
        /// Creates and initialises the worker before anything can start the countdown. It then
        /// places and sizes the window, builds the mode label, registers hotkeys and finally calls
        /// StartScript. Any error while registering hotkeys is only logged, so the form still
        /// loads.
        /// </summary>
        private void frmMainLauncher_Load(object sender, EventArgs e)
        {

            launcher = new LauncherWorker(Config, Log);
            launcher.Init(this);
            // запуск по таймеру
            pauseBeforeStart = maxStartPause;

            // Show on the screen set in the configuration
            System.Drawing.Rectangle[] srcs = Screen.AllScreens.Select(i => i.Bounds).ToArray();
            // An out-of-range ScreenNumber, negative or at least the screen count, leaves the
            // window at its designer start position. For example, with two screens only 0 and 1
            // move it.
            if (Config.ScreenNumber >= 0 && Config.ScreenNumber < srcs.Length)
            {
                this.Location = srcs[Config.ScreenNumber].Location;
            }

            // Full-screen mode removes the border before maximising, so the window covers the
            // whole screen.
            if (Config.FullScreen)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
            }

            // With maxStartPause = 3, the countdown shows 3, 2, 1, 0 and starts the worker on the
            // fourth tick.
            timerStart.Interval = 1000; // каждую секунду отнимаем секунду паузы.
            timerLog.Enabled = true;
            picAnimation.Image = Resources.loading;
            picAnimation.Visible = false;

            // The restore button is hidden by the designer and only shown when restore mode is
            // allowed.
            if (Config.EnabledRestoreMode)
            {
                btnRestoreMode.Visible = true;
            }
            if (Config.InRestoreMode)
            {
                Log.PrintLog(this, LogLevel.Warning, "Loaded in restore mode!");
                // lblMode collects one line per active mode, so restore and debug can both show at
                // once.
                lblMode.Text += "< Recover mode >" + "\r\n";
                lblMode.Visible = true;
            }
            if (Config.EnableDebug)
            {
                lblMode.Visible = true;
                lblMode.Text += "Debug Mode!" + "\r\n";
            }


            // Hotkeys creation
            Log.PrintLog(null, LogLevel.Info, "Hotkeys initialization...");
            try
            {
                hookKey.KeyPressed += new EventHandler<KeyPressedEventArgs>(HookKey_KeyPressed); // добавляем событие нажатие комбинации клавиш
                hookKey.RegisterHotKey(CoreLib.ModifierKeys.Alt | CoreLib.ModifierKeys.Control, Keys.E); // explorer
                hookKey.RegisterHotKey(CoreLib.ModifierKeys.Alt | CoreLib.ModifierKeys.Control, Keys.C); // cmd - console
                hookKey.RegisterHotKey(CoreLib.ModifierKeys.Alt | CoreLib.ModifierKeys.Control, Keys.P); // control panel
                hookKey.RegisterHotKey(CoreLib.ModifierKeys.Alt | CoreLib.ModifierKeys.Control, Keys.U); // on\off script
                hookKey.RegisterHotKey(CoreLib.ModifierKeys.Alt | CoreLib.ModifierKeys.Control, Keys.L); // file viewer
            }
            catch (Exception ex)
            {
                Log.PrintLog(this, LogLevel.Warning, "Hotkey register error: {0}", ex.Message);
            }

            StartScript();
        }
        /// <summary>
        /// Обработка горячих клавиш (они для вызова файлового менеджера, консоли и прочего)
        /// </summary>
        private void HookKey_KeyPressed(object sender, KeyPressedEventArgs e)
        {
            Log.PrintLog(null, LogLevel.Info, "Hotkey pressed");
            System.Diagnostics.ProcessStartInfo pi = new System.Diagnostics.ProcessStartInfo();
            pi.FileName = "";
            switch (e.Key)
            {
                case Keys.E:
                    pi.FileName = "explorer.exe";
                    break;
                case Keys.C:
                    pi.FileName = "cmd.exe";
                    break;
                case Keys.P:
                    pi.FileName = "control.exe";
                    break;
                case Keys.U:
                    StartStop();
                    break;
                case Keys.L:
                    // TopMost is raised around the call so that the PIN and service dialogs appear
                    // above other windows, then released.
                    TopMost = true;
                    Activate();
                    btnHelper_Click(null, null);
                    TopMost = false;
                    break;
            }
            if (pi.FileName != "")
            {
                pi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                try
                {
                    System.Diagnostics.Process.Start(pi);
                }
                catch (Exception ex)
                {
                    Log.PrintLog(this, LogLevel.Warning, "Hotkey program start error: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Запустить скрипт
        /// </summary>
        public void StartScript()
        {
            if (!Interpreter.Instance.Working && !timerStart.Enabled)
            {
                Log.State = "Script started";
                Log.PrintLog(this, LogLevel.Command, "Script started");
                pauseBeforeStart = maxStartPause;
                this.BeginInvoke(((MethodInvoker)(() => { timerStart.Enabled = true; }))); // запуск скрипта через maxStartPause секунд
            }
        }
        /// <summary>
        /// Остановить скрипт
        /// </summary>
        public void StopScript()
        {
            if (Interpreter.Instance.Working || timerStart.Enabled)
            {
                Log.State = "Script stopped";
                Log.PrintLog(this, LogLevel.Command, "Script stopped");
                Interpreter.Instance.Working = false;
                pauseBeforeStart = maxStartPause;                
                this.BeginInvoke((MethodInvoker)(() => { TopMost = false; }));
                this.BeginInvoke((MethodInvoker)(() => { timerStart.Enabled = false; })); // остановка запуска скрипта через maxStartPause секунд
            }
        }
        /// <summary>
        /// Toggles on the same condition StopScript tests, so a pending countdown counts as running
        /// and gets cancelled.
        /// </summary>
        private void StartStop()
        {
            if (Interpreter.Instance.Working || timerStart.Enabled)
            {
                StopScript();
            }
            else
            {
                StartScript();
            }
        }
        /// <summary>
        /// Таймер, обновляющий в панелях информацию - логи, статусы, время и прогресс.
        /// </summary>
        private void timerLog_Tick(object sender, EventArgs e)
        {
            // After the pointer has been away from the log for more than tsLogScrollPeriod (3 s),
            // the row shrinks back to 200 px. The method then returns, so the rest of the refresh
            // waits for the next tick.
            if (mouseLeavedLog && (DateTime.Now - dtMouseLeaveLog) > tsLogScrollPeriod)
            {
                panelButtons.Visible = false;
                txtLog.ScrollBars = ScrollBars.None;
                mouseLeavedLog = false;
                // Height drops in 20 equal steps. For example, from 520 the step is (520-200)/20 =
                // 16, giving 520, 504 … 216 and then exactly 200. A row already at 200 or less
                // skips the loop.
                float speed = (panelMain.RowStyles[2].Height - 200) / 20;
                float height = panelMain.RowStyles[2].Height;
                while (height > 200)
                {
                    panelMain.RowStyles[2].Height = (int)height;
                    // DoEvents repaints each step, so the shrink shows as an animation inside a
                    // single tick.
                    Application.DoEvents();
                    height -= speed;
                }
                panelMain.RowStyles[2].Height = 200;
                panelButtons.Visible = true;
                txtLog.ScrollBars = ScrollBars.None;
                txtLog.SelectionStart = txtLog.Text.Length;
                txtLog.ScrollToCaret();
                txtLog.ForeColor = Config.VisualConfig.ColorSecond;
                return;
            }
            var timeString = DateTime.Now.ToLongTimeString() + "\r\n" + DateTime.Now.ToShortDateString();
            if (lblTime.Text != timeString) lblTime.Text = timeString;
            if (txtLog.Text != Log.LogText)
            {
                txtLog.Text = Log.LogText;
                txtLog.SelectionStart = txtLog.Text.Length;
                txtLog.ScrollToCaret();
            }
            if (lblState.Text != Log.State) lblState.Text = Log.State;
            if (txtStates.Text != Log.AllStates)
            {
                txtStates.Text = Log.AllStates;
                // While the user is dragging the log, new state text is not scrolled to its end.
                if (!mouseClickLog)
                {
                    txtStates.SelectionStart = txtStates.Text.Length;
                    txtStates.ScrollToCaret();
                }
            }
            if (Log.Progress != progressMain.Value)
            {
                // A negative Progress, or Progress equal to MaxProgress, hides the bar. The bar is
                // only re-checked when Log.Progress differs from the bar's current Value.
                if (Log.Progress < 0 || Log.MaxProgress == Log.Progress)
                {
                    progressMain.Visible = false;
                }
                else
                {
                    progressMain.Visible = true;
                    // Maximum is set before Value so that the new value is never above the old
                    // maximum when it is assigned.
                    progressMain.Maximum = Log.MaxProgress;
                    progressMain.Value = Log.Progress;
                }
            }
            if (picAnimation.Visible != Interpreter.Instance.Working) picAnimation.Visible = Interpreter.Instance.Working;
        }
        /// <summary>
        /// Срабатывает через секунду, отнимая секунду задержки перед стартом скрипта
        /// </summary>
        private void timerStart_Tick(object sender, EventArgs e)
        {
            Log.PrintLog(null, LogLevel.Info, "Script start initialized...");
            Log.State = "Start after: " + pauseBeforeStart.ToString();
            if (pauseBeforeStart >= maxStartPause)
            {
                this.TopMost = true;
                Interpreter.Instance.Working = true;
                Log.PrintLog(this, LogLevel.Command, "Start after: " + pauseBeforeStart.ToString() + " sec.");
                this.Activate(); // форму на передний план
                TopMost = false;
            }
            // Once the first tick has passed, a cleared Working flag means the start was cancelled
            // elsewhere, such as by a hotkey or StopScript. The countdown then ends without
            // launching.
            if (pauseBeforeStart < maxStartPause && !Interpreter.Instance.Working)  // клавиши нажаты или скрипт запущен не через форму
            {
                StopScript(); // тк нажали комбинацию клавиш для выхода, выходим.
                return;
            }
            if (pauseBeforeStart == 0)
            {
                if (Config.FullScreen)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                }
                launcher.Start();
                timerStart.Enabled = false;
                pauseBeforeStart = maxStartPause;
            }
            else
                pauseBeforeStart--;
        }

        #region Изменение размера области лога
        /// <summary>
        /// Remembers the press point and hides the button panel and scrollbars while dragging, so
        /// only the log text reflows as the row height changes.
        /// </summary>
        void ResizeLogMouseDown(MouseEventArgs e)
        {
            mouseClickLog = true;
            oldY = e.Y;
            panelButtons.Visible = false;
            txtLog.ScrollBars = ScrollBars.None;
        }
        void ResizeLogMouseUp()
        {
            panelButtons.Visible = true;
            txtLog.ScrollBars = ScrollBars.Vertical;
            mouseClickLog = false;
        }
        /// <summary>
        /// Dragging up gives a negative delta and grows the row while it is under maxLogHeightPart
        /// of the form height. Dragging down shrinks it while it is over 200 px. For example, with
        /// a 690 px form the row can grow while under 552. The bounds are tested before the change,
        /// so one step can carry the height slightly past them.
        /// </summary>
        void ResizeLogMouseMove(MouseEventArgs e)
        {
            if (mouseClickLog)
            {
                int i = e.Y - oldY;
                if (i < 0 && panelMain.RowStyles[2].Height < this.Height * maxLogHeightPart || i > 0 && panelMain.RowStyles[2].Height > 200)
                {
                    panelMain.RowStyles[2].Height -= i;
                }
            }
        }
        void ResizeLogMouseEnter()
        {
            mouseLeavedLog = false;
        }
        /// <summary>
        /// Starts the timer for the automatic collapse in timerLog_Tick. Any of the enter handlers
        /// cancels it by clearing mouseLeavedLog.
        /// </summary>
        void ResizeLogMouseLeave()
        {
            mouseLeavedLog = true;
            dtMouseLeaveLog = DateTime.Now;
        }

        private void panelLogBig_MouseDown(object sender, MouseEventArgs e)
        {
            ResizeLogMouseDown(e);
        }
        private void panelLogBig_MouseUp(object sender, MouseEventArgs e)
        {
            ResizeLogMouseUp();
        }

        private void panelLogBig_MouseMove(object sender, MouseEventArgs e)
        {
            ResizeLogMouseMove(e);
        }

        private void panelLogBig_MouseEnter(object sender, EventArgs e)
        {
            ResizeLogMouseEnter();
        }
        /// <summary>
        /// Besides starting the collapse timer, this hides the scrollbar, jumps to the last log
        /// line and restores the configured text colour. This is the opposite of txtLog_MouseEnter.
        /// </summary>
        private void panelLogBig_MouseLeave(object sender, EventArgs e)
        {
            ResizeLogMouseLeave();
            txtLog.ScrollBars = ScrollBars.None;
            txtLog.SelectionStart = txtLog.Text.Length;
            txtLog.ScrollToCaret();
            txtLog.ForeColor = Config.VisualConfig.ColorSecond;
        }

        private void btnLogResize_MouseEnter(object sender, EventArgs e)
        {
            ResizeLogMouseEnter();
        }
        private void btnLogResize_MouseLeave(object sender, EventArgs e)
        {
            ResizeLogMouseLeave();
        }

        private void btnLogResize_MouseDown(object sender, MouseEventArgs e)
        {
            ResizeLogMouseDown(e);
        }

        private void btnLogResize_MouseUp(object sender, MouseEventArgs e)
        {
            ResizeLogMouseUp();
        }

        private void btnLogResize_MouseMove(object sender, MouseEventArgs e)
        {
            ResizeLogMouseMove(e);
        }
        #endregion
        #region обработка сообщений лога
        /// <summary>
        /// While hovered, the log shows a scrollbar and switches to black text, and the pointer
        /// also counts as being inside the log area.
        /// </summary>
        private void txtLog_MouseEnter(object sender, EventArgs e)
        {
            ResizeLogMouseEnter();
            txtLog.ScrollBars = ScrollBars.Vertical;
            txtLog.SelectionStart = txtLog.Text.Length;
            txtLog.ScrollToCaret();
            txtLog.ForeColor = Color.Black;
        }
        private void txtLog_MouseLeave(object sender, EventArgs e)
        {
            ResizeLogMouseLeave();
        }
        private void txtLog_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void txtLog_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void txtLog_MouseMove(object sender, MouseEventArgs e)
        {
        }
        #endregion
        #region обработка сообщений статусов
        /// <summary>
        /// The states box shows a scrollbar only while hovered. Both enter and leave jump to the
        /// last line.
        /// </summary>
        private void txtStates_MouseEnter(object sender, EventArgs e)
        {
            txtStates.ScrollBars = ScrollBars.Vertical;
            txtStates.SelectionStart = txtStates.Text.Length;
            txtStates.ScrollToCaret();
        }
        private void txtStates_MouseLeave(object sender, EventArgs e)
        {
            txtStates.ScrollBars = ScrollBars.None;
            txtStates.SelectionStart = txtStates.Text.Length;
            txtStates.ScrollToCaret();
        }

        #endregion

        /// <summary>
        /// Нажатие на кнопку сервисного режима
        /// </summary>
        private void btnHelper_Click(object sender, EventArgs e)
        {
            if (EnterPIN()) // необходим пин код
            {
                using (frmServiceMode frm = new frmServiceMode(Config, Log, this))
                    frm.ShowDialog(this);
                Log.PrintLog(null, LogLevel.Info, "Service window closed");
            }
            else
            {
                Log.PrintLog(null, LogLevel.Info, "Wrong PIN entry for the service window");
            }
        }
        /// <summary>
        /// Ввести PIN, если нужно.
        /// </summary>
        private bool EnterPIN()
        {
            if (!Config.EnablePIN) // если не нужно подтверждать пин...
                return true; // ничего не делаем и отдаем истину

            using (frmPin frmPinDialog = new frmPin(Config)) // ввод пин-кода
            {
                frmPinDialog.ShowDialog(this);
                return frmPinDialog.txtPIN.Text == Config.PIN;
            }
        }

        /// <summary>
        /// Таймер, собирающий информацию об устройстве - имя компьютера и IP адреса
        /// </summary>
        private void timerInfo_Tick(object sender, EventArgs e)
        {
            List<clsAdapter> lstClsAdapter = networkManagement.GetAdaters();
            string sTT = "Computer name:" + "\r\n" + Environment.MachineName + "\r\n";
            sTT = sTT + "\r\n" + "IP adress:";
            foreach (clsAdapter ad in lstClsAdapter)
            {
                foreach (String IP in ad.lstIPAdress)
                {
                    sTT = sTT + "\r\n" + IP;
                }
            }
        }

        /// <summary>
        /// Disposes the keyboard hook manager as the window closes.
        /// </summary>
        private void frmMainLauncher_FormClosing(object sender, FormClosingEventArgs e)
        {
            Log.PrintLog(null, LogLevel.Info, "Main window closing");
            hookKey.Dispose();
        }

        /// <summary>
        /// Same PIN gate as the service window. On success the modal restore dialog opens with the
        /// config.
        /// </summary>
        private void btnRestoreMode_Click(object sender, EventArgs e)
        {
            if (EnterPIN()) // если нужно открывать окно через пин, то показываем пин, иначе сразу окно дистанционного восстановления.
            {
                Log.PrintLog(null, LogLevel.Info, "Restore mode window initialization...");
                using (frmInRestore frmrestore = new frmInRestore(Config))
                {
                    frmrestore.ShowDialog(this);
                }
            }
            else
            {
                Log.PrintLog(null, LogLevel.Info, "Wrong PIN entry for the restore window");
            }
        }


        private void frmMainLauncher_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Records why the window closed, such as UserClosing or ApplicationExitCall, as an
            // event in the shared log.
            Log.AddEvent(EventType.Info, "Reason: " + e.CloseReason.ToString("g"), DateTime.Now);
        }

        #region easter egg
        /// <summary>
        /// Counts logo clicks and shows a message at exactly 10 and 100 clicks. From 1000 clicks
        /// on, every click shows a message.
        /// </summary>
        private void picMain_Click(object sender, EventArgs e)
        {
            ClickEgg++;
            if (ClickEgg == 10)
            {
                MessageBox.Show(String.Format("Вы нажали на логотип {0} раз. Так держать!", ClickEgg), "Kiosk Shell", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            if (ClickEgg == 100)
            {
                MessageBox.Show(String.Format("Вы нажали на логотип {0} раз и заслужили тортик.", ClickEgg), "Kiosk Shell", MessageBoxButtons.OK, MessageBoxIcon.Information);
                MessageBox.Show(String.Format("Извините, служба обеспечения тортиками сейчас не доступна."), "Kiosk Shell", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            if (ClickEgg >= 1000)
            {
                MessageBox.Show(String.Format("Вы нажали на логотип {0} раз. Вы невероятно упрямый человек с большим количеством свободного времени!", ClickEgg), "Kiosk Shell", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A double-click counts as one more logo click.
        /// </summary>
        private void picMain_DoubleClick(object sender, EventArgs e)
        {
            picMain_Click(null, null);
        }
        #endregion

        private void btnTV_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the components container, which holds the three timers, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the controls and layout. panelMain stacks a 100 px status row, a stretching logo
        /// row and a 200 px log row. The form starts at Opacity 0 and relies on
        /// frmMainLauncher_Shown to make it visible. The restore, TV and spare buttons start
        /// hidden. timerStart's 3000 interval here is replaced in frmMainLauncher_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMainLauncher));
            this.txtLog = new TextBox();
            this.lblState = new Label();
            this.timerLog = new Timer(this.components);
            this.timerStart = new Timer(this.components);
            this.panelMain = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.picMain = new PictureBox();
            this.picAnimation = new PictureBox();
            this.lblPhone = new Label();
            this.lblTime = new Label();
            this.lblMode = new Label();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.txtStates = new TextBox();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.progressMain = new ProgressBar();
            this.panelLogBig = new TableLayoutPanel();
            this.panelButtons = new TableLayoutPanel();
            this.button1 = new Button();
            this.btnTV = new Button();
            this.btnHelper = new Button();
            this.btnRestoreMode = new Button();
            this.btnLogResize = new Button();
            this.timerInfo = new Timer(this.components);
            this.panelMain.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAnimation)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.panelLogBig.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.BackColor = Color.FromArgb(0, 199, 168);
            this.txtLog.BorderStyle = BorderStyle.None;
            this.txtLog.Cursor = Cursors.Default;
            this.txtLog.Dock = DockStyle.Fill;
            this.txtLog.Font = new Font("Lucida Console", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.txtLog.ForeColor = Color.Teal;
            this.txtLog.Location = new Point(3, 16);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new Size(904, 175);
            this.txtLog.TabIndex = 0;
            this.txtLog.MouseDown += new MouseEventHandler(this.txtLog_MouseDown);
            this.txtLog.MouseEnter += new EventHandler(this.txtLog_MouseEnter);
            this.txtLog.MouseLeave += new EventHandler(this.txtLog_MouseLeave);
            this.txtLog.MouseMove += new MouseEventHandler(this.txtLog_MouseMove);
            this.txtLog.MouseUp += new MouseEventHandler(this.txtLog_MouseUp);
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Dock = DockStyle.Fill;
            this.lblState.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblState.ForeColor = Color.Black;
            this.lblState.Location = new Point(3, 0);
            this.lblState.Name = "lblState";
            this.lblState.Size = new Size(594, 63);
            this.lblState.TabIndex = 1;
            this.lblState.Text = "Status";
            this.lblState.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // timerLog
            // 
            this.timerLog.Tick += new EventHandler(this.timerLog_Tick);
            // 
            // timerStart
            // 
            this.timerStart.Interval = 3000;
            this.timerStart.Tick += new EventHandler(this.timerStart_Tick);
            // 
            // panelMain
            // 
            this.panelMain.ColumnCount = 1;
            this.panelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelMain.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.panelMain.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.panelMain.Controls.Add(this.panelLogBig, 0, 2);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.RowCount = 3;
            this.panelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
            this.panelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.panelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 200F));
            this.panelMain.Size = new Size(1016, 690);
            this.panelMain.TabIndex = 5;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tableLayoutPanel3.Controls.Add(this.picMain, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.picAnimation, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.lblPhone, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblTime, 2, 3);
            this.tableLayoutPanel3.Controls.Add(this.lblMode, 1, 3);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(3, 103);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 150F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Size = new Size(1010, 384);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // picMain
            // 
            this.picMain.Dock = DockStyle.Fill;
            this.picMain.Image = Resources.logo22;
            this.picMain.InitialImage = ((Image)(resources.GetObject("picMain.InitialImage")));
            this.picMain.Location = new Point(306, 70);
            this.picMain.Name = "picMain";
            this.picMain.Size = new Size(398, 144);
            this.picMain.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picMain.TabIndex = 0;
            this.picMain.TabStop = false;
            this.picMain.Click += new EventHandler(this.picMain_Click);
            this.picMain.DoubleClick += new EventHandler(this.picMain_DoubleClick);
            // 
            // picAnimation
            // 
            this.picAnimation.Dock = DockStyle.Fill;
            this.picAnimation.Location = new Point(306, 220);
            this.picAnimation.Name = "picAnimation";
            this.picAnimation.Size = new Size(398, 94);
            this.picAnimation.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picAnimation.TabIndex = 1;
            this.picAnimation.TabStop = false;
            // 
            // lblPhone
            // 
            this.lblPhone.AutoSize = true;
            this.lblPhone.BackColor = Color.White;
            this.lblPhone.Dock = DockStyle.Bottom;
            this.lblPhone.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblPhone.ForeColor = Color.FromArgb(0, 199, 168);
            this.lblPhone.Location = new Point(3, 364);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new Size(297, 20);
            this.lblPhone.TabIndex = 5;
            this.lblPhone.Text = "8 (555) 010-00-00";
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.BackColor = Color.White;
            this.lblTime.Dock = DockStyle.Bottom;
            this.lblTime.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblTime.ForeColor = Color.FromArgb(0, 199, 168);
            this.lblTime.Location = new Point(710, 364);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new Size(297, 20);
            this.lblTime.TabIndex = 6;
            this.lblTime.Text = "8 (555) 010-00-00";
            this.lblTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblMode
            // 
            this.lblMode.AutoSize = true;
            this.lblMode.Dock = DockStyle.Bottom;
            this.lblMode.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblMode.ForeColor = Color.Orange;
            this.lblMode.Location = new Point(306, 360);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new Size(398, 24);
            this.lblMode.TabIndex = 7;
            this.lblMode.Text = "State";
            this.lblMode.TextAlign = ContentAlignment.MiddleCenter;
            this.lblMode.Visible = false;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.BackColor = Color.White;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tableLayoutPanel4.Controls.Add(this.txtStates, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new Size(1010, 94);
            this.tableLayoutPanel4.TabIndex = 4;
            // 
            // txtStates
            // 
            this.txtStates.BackColor = Color.White;
            this.txtStates.BorderStyle = BorderStyle.None;
            this.txtStates.Cursor = Cursors.Default;
            this.txtStates.Dock = DockStyle.Fill;
            this.txtStates.Font = new Font("Lucida Console", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.txtStates.ForeColor = Color.Black;
            this.txtStates.Location = new Point(609, 3);
            this.txtStates.Multiline = true;
            this.txtStates.Name = "txtStates";
            this.txtStates.ReadOnly = true;
            this.txtStates.Size = new Size(398, 88);
            this.txtStates.TabIndex = 3;
            this.txtStates.Text = "All\r\nStatuses\r\nHere";
            this.txtStates.TextAlign = HorizontalAlignment.Right;
            this.txtStates.MouseEnter += new EventHandler(this.txtStates_MouseEnter);
            this.txtStates.MouseLeave += new EventHandler(this.txtStates_MouseLeave);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.AutoSize = true;
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.Controls.Add(this.lblState, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.progressMain, 0, 1);
            this.tableLayoutPanel6.Dock = DockStyle.Fill;
            this.tableLayoutPanel6.Location = new Point(3, 3);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel6.Size = new Size(600, 88);
            this.tableLayoutPanel6.TabIndex = 4;
            // 
            // progressMain
            // 
            this.progressMain.BackColor = Color.White;
            this.progressMain.Location = new Point(3, 66);
            this.progressMain.Name = "progressMain";
            this.progressMain.Size = new Size(535, 18);
            this.progressMain.Style = ProgressBarStyle.Continuous;
            this.progressMain.TabIndex = 2;
            this.progressMain.Visible = false;
            // 
            // panelLogBig
            // 
            this.panelLogBig.BackColor = Color.FromArgb(0, 199, 168);
            this.panelLogBig.ColumnCount = 2;
            this.panelLogBig.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelLogBig.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            this.panelLogBig.Controls.Add(this.txtLog, 0, 1);
            this.panelLogBig.Controls.Add(this.panelButtons, 1, 1);
            this.panelLogBig.Controls.Add(this.btnLogResize, 0, 0);
            this.panelLogBig.Dock = DockStyle.Fill;
            this.panelLogBig.Location = new Point(3, 493);
            this.panelLogBig.Name = "panelLogBig";
            this.panelLogBig.RowCount = 2;
            this.panelLogBig.RowStyles.Add(new RowStyle(SizeType.Absolute, 13F));
            this.panelLogBig.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.panelLogBig.Size = new Size(1010, 194);
            this.panelLogBig.TabIndex = 0;
            this.panelLogBig.MouseDown += new MouseEventHandler(this.panelLogBig_MouseDown);
            this.panelLogBig.MouseEnter += new EventHandler(this.panelLogBig_MouseEnter);
            this.panelLogBig.MouseLeave += new EventHandler(this.panelLogBig_MouseLeave);
            this.panelLogBig.MouseMove += new MouseEventHandler(this.panelLogBig_MouseMove);
            this.panelLogBig.MouseUp += new MouseEventHandler(this.panelLogBig_MouseUp);
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = Color.FromArgb(0, 199, 168);
            this.panelButtons.ColumnCount = 1;
            this.panelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.panelButtons.Controls.Add(this.button1, 0, 2);
            this.panelButtons.Controls.Add(this.btnTV, 0, 1);
            this.panelButtons.Controls.Add(this.btnHelper, 0, 4);
            this.panelButtons.Controls.Add(this.btnRestoreMode, 0, 3);
            this.panelButtons.Dock = DockStyle.Fill;
            this.panelButtons.Location = new Point(913, 16);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.RowCount = 5;
            this.panelButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.panelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.panelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.panelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.panelButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            this.panelButtons.Size = new Size(94, 175);
            this.panelButtons.TabIndex = 3;
            // 
            // button1
            // 
            this.button1.BackColor = Color.Teal;
            this.button1.Dock = DockStyle.Fill;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.button1.ForeColor = Color.White;
            this.button1.Location = new Point(3, 43);
            this.button1.Name = "button1";
            this.button1.Size = new Size(88, 39);
            this.button1.TabIndex = 9;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Visible = false;
            // 
            // btnTV
            // 
            this.btnTV.BackColor = Color.Teal;
            this.btnTV.Dock = DockStyle.Fill;
            this.btnTV.FlatAppearance.BorderSize = 0;
            this.btnTV.FlatStyle = FlatStyle.Flat;
            this.btnTV.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnTV.ForeColor = Color.White;
            this.btnTV.Location = new Point(3, -2);
            this.btnTV.Name = "btnTV";
            this.btnTV.Size = new Size(88, 39);
            this.btnTV.TabIndex = 8;
            this.btnTV.UseVisualStyleBackColor = false;
            this.btnTV.Visible = false;
            this.btnTV.Click += new EventHandler(this.btnTV_Click);
            // 
            // btnHelper
            // 
            this.btnHelper.BackColor = Color.Teal;
            this.btnHelper.Dock = DockStyle.Fill;
            this.btnHelper.FlatAppearance.BorderSize = 0;
            this.btnHelper.FlatStyle = FlatStyle.Flat;
            this.btnHelper.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnHelper.ForeColor = Color.White;
            this.btnHelper.Image = ((Image)(resources.GetObject("btnHelper.Image")));
            this.btnHelper.Location = new Point(3, 133);
            this.btnHelper.Name = "btnHelper";
            this.btnHelper.Size = new Size(88, 39);
            this.btnHelper.TabIndex = 5;
            this.btnHelper.UseVisualStyleBackColor = false;
            this.btnHelper.Click += new EventHandler(this.btnHelper_Click);
            // 
            // btnRestoreMode
            // 
            this.btnRestoreMode.BackColor = Color.Teal;
            this.btnRestoreMode.Dock = DockStyle.Fill;
            this.btnRestoreMode.FlatAppearance.BorderSize = 0;
            this.btnRestoreMode.FlatStyle = FlatStyle.Flat;
            this.btnRestoreMode.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnRestoreMode.ForeColor = Color.White;
            this.btnRestoreMode.Image = ((Image)(resources.GetObject("btnRestoreMode.Image")));
            this.btnRestoreMode.Location = new Point(3, 88);
            this.btnRestoreMode.Name = "btnRestoreMode";
            this.btnRestoreMode.Size = new Size(88, 39);
            this.btnRestoreMode.TabIndex = 7;
            this.btnRestoreMode.UseVisualStyleBackColor = false;
            this.btnRestoreMode.Visible = false;
            this.btnRestoreMode.Click += new EventHandler(this.btnRestoreMode_Click);
            // 
            // btnLogResize
            // 
            this.btnLogResize.BackColor = Color.FromArgb(0, 199, 168);
            this.btnLogResize.Dock = DockStyle.Fill;
            this.btnLogResize.FlatAppearance.BorderColor = Color.LightSeaGreen;
            this.btnLogResize.FlatStyle = FlatStyle.Flat;
            this.btnLogResize.Location = new Point(3, 3);
            this.btnLogResize.Name = "btnLogResize";
            this.btnLogResize.Size = new Size(904, 7);
            this.btnLogResize.TabIndex = 4;
            this.btnLogResize.Text = "\r\n";
            this.btnLogResize.TextAlign = ContentAlignment.TopCenter;
            this.btnLogResize.UseVisualStyleBackColor = false;
            this.btnLogResize.MouseDown += new MouseEventHandler(this.btnLogResize_MouseDown);
            this.btnLogResize.MouseEnter += new EventHandler(this.btnLogResize_MouseEnter);
            this.btnLogResize.MouseLeave += new EventHandler(this.btnLogResize_MouseLeave);
            this.btnLogResize.MouseMove += new MouseEventHandler(this.btnLogResize_MouseMove);
            this.btnLogResize.MouseUp += new MouseEventHandler(this.btnLogResize_MouseUp);
            // 
            // timerInfo
            // 
            this.timerInfo.Interval = 3000;
            this.timerInfo.Tick += new EventHandler(this.timerInfo_Tick);
            // 
            // frmMainLauncher
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(1016, 690);
            this.ControlBox = false;
            this.Controls.Add(this.panelMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMainLauncher";
            this.Opacity = 0D;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Kiosk Shell";
            this.FormClosing += new FormClosingEventHandler(this.frmMainLauncher_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.frmMainLauncher_FormClosed);
            this.Load += new EventHandler(this.frmMainLauncher_Load);
            this.Shown += new EventHandler(this.frmMainLauncher_Shown);
            this.panelMain.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAnimation)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.panelLogBig.ResumeLayout(false);
            this.panelLogBig.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }

}
