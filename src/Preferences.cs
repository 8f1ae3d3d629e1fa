/*
 * A settings window that shows the values held in the static SettingsClass and writes each change
 * back the moment a control changes. The constructor builds the window first, then the controls,
 * and the Load handler selects them from the current settings. Selecting a control in Load also
 * fires its change handler, which writes the value straight back. The database folder path is the
 * only value held back until the user presses Escape, when it is checked before the window closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Atheneum
{
    /// <summary>
    /// Nothing is applied as a batch: each handler below assigns to SettingsClass at once, so
    /// closing the window never rolls anything back.
    /// </summary>
    public class Preferences : Form
    {
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel_db_type;
        private Panel panel_columns_order;
        private RadioButton rb_remote;
        private RadioButton rb_local;
        private RadioButton rb_by_author;
        private RadioButton rb_by_title;
        private Button bt_choose_book;
        private Button bt_check_updates;
        private CheckBox check_box_autoupdates;
        private CheckBox check_box_language;
        private CheckBox check_box_alert_window;
        private TextBox tb_db_path;
        private System.ComponentModel.IContainer components = null;

        public Preferences()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which only sets up the window itself, so
            // that the controls exist before the Load event reads settings into them.
            SetupControls();
        }

        private void SetupControls()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            // The five AutoSize rows hold, in order: database type, folder path, column order,
            // updates, and the search and alert options.
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // Each pair of radio buttons sits in its own panel because WinForms treats radio
            // buttons in one container as one exclusive group. Without the panels, all four would
            // clear each other.
            this.panel_db_type = new Panel();
            this.rb_remote = new RadioButton();
            this.rb_remote.AutoSize = true;
            this.rb_remote.Text = "Тип библиотеки:удаленная";
            this.rb_remote.TabStop = true;
            this.rb_remote.CheckedChanged += new EventHandler(this.rb_remote_Checked_Changed);
            this.rb_local = new RadioButton();
            this.rb_local.AutoSize = true;
            // The second button in each pair is moved down 24 pixels by hand, because a plain
            // Panel does not stack its children.
            this.rb_local.Top = 24;
            this.rb_local.Text = "Тип библиотеки:локальная";
            this.rb_local.TabStop = true;
            this.rb_local.CheckedChanged += new EventHandler(this.rb_local_Checked_Changed);
            this.panel_db_type.Controls.Add(this.rb_remote);
            this.panel_db_type.Controls.Add(this.rb_local);
            this.panel_db_type.Dock = DockStyle.Fill;
            this.panel_db_type.AutoSize = true;
            this.tableLayoutPanel1.Controls.Add(this.panel_db_type, 0, 0);

            this.bt_choose_book = new Button();
            this.bt_choose_book.Text = "Выбрать...";
            // The folder button and path box start disabled. Only rb_local_Checked_Changed enables
            // them.
            this.bt_choose_book.Enabled = false;
            this.bt_choose_book.Click += new EventHandler(this.bt_choose_book_Click);
            this.tb_db_path = new TextBox();
            this.tb_db_path.Enabled = false;
            this.tableLayoutPanel1.Controls.Add(this.bt_choose_book, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tb_db_path, 1, 1);

            this.panel_columns_order = new Panel();
            this.rb_by_author = new RadioButton();
            this.rb_by_author.AutoSize = true;
            this.rb_by_author.Text = "Сначала автор, затем название";
            this.rb_by_author.TabStop = true;
            this.rb_by_author.CheckedChanged += new EventHandler(this.rb_by_author_Checked_Changed);
            this.rb_by_title = new RadioButton();
            this.rb_by_title.AutoSize = true;
            this.rb_by_title.Top = 24;
            this.rb_by_title.Text = "Сначала название, затем автор";
            this.rb_by_title.TabStop = true;
            this.rb_by_title.CheckedChanged += new EventHandler(this.rb_by_title_Checked_Changed);
            this.panel_columns_order.Controls.Add(this.rb_by_author);
            this.panel_columns_order.Controls.Add(this.rb_by_title);
            this.panel_columns_order.Dock = DockStyle.Fill;
            this.panel_columns_order.AutoSize = true;
            this.tableLayoutPanel1.Controls.Add(this.panel_columns_order, 0, 2);

            this.check_box_autoupdates = new CheckBox();
            this.check_box_autoupdates.AutoSize = true;
            this.check_box_autoupdates.Text = "Автообновление";
            this.check_box_autoupdates.CheckedChanged += new EventHandler(this.check_box_autoupdates_Checked_Changed);
            this.bt_check_updates = new Button();
            this.bt_check_updates.AutoSize = true;
            this.bt_check_updates.Text = "Проверить обновления...";
            this.bt_check_updates.Enabled = false;
            this.bt_check_updates.Click += new EventHandler(this.bt_check_updates_Click);
            this.tableLayoutPanel1.Controls.Add(this.check_box_autoupdates, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.bt_check_updates, 1, 3);

            this.check_box_language = new CheckBox();
            this.check_box_language.AutoSize = true;
            this.check_box_language.Text = "Искать только по-русски";
            this.check_box_language.CheckedChanged += new EventHandler(this.check_box_language_Checked_Changed);
            this.check_box_alert_window = new CheckBox();
            this.check_box_alert_window.AutoSize = true;
            this.check_box_alert_window.Text = "Окно по окончанию загрузки";
            this.check_box_alert_window.CheckedChanged += new EventHandler(this.check_box_alert_window_Checked_Changed);
            this.tableLayoutPanel1.Controls.Add(this.check_box_language, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.check_box_alert_window, 1, 4);

            this.Controls.Add(this.tableLayoutPanel1);
        }

        /// <summary>
        /// KeyPreview, set in InitializeComponent, lets the form see Escape even when a child
        /// control has focus. Escape is the only way the folder path is saved.
        /// </summary>
        private void Preferences_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // An empty path forces the type back to remote even if local is selected, so a
                // local library with no folder is never stored.
                if (tb_db_path.Text == string.Empty)
                {
                    SettingsClass.DB_Type = "remote";
                    this.Close();
                }
                else if (rb_local.Checked && !Directory.Exists(tb_db_path.Text))
                {
                    MessageBox.Show("НЕПРАВИЛЬНЫЙ ПУТЬ К БАЗЕ ДАННЫХ. ИСПРАВЬТЕ ЗНАЧЕНИЕ ИЛИ ОСТАВЬТЕ ЕГО ПУСТЫМ.",
                        "ОШИБКА!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tb_db_path.Focus();
                }
                else
                {
                    // This is reached when the text is not empty and either local is selected with
                    // an existing folder, or remote is selected.
                    SettingsClass.DB_Path = tb_db_path.Text;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Each Checked assignment that changes a control's state fires its handler, which writes
        /// the value back. So loading also normalises stored values.
        /// </summary>
        private void Preferences_Load(object sender, EventArgs e)
        {
            if (SettingsClass.DB_Type == "remote")
            {
                // Setting this fires rb_remote_Checked_Changed, which clears the path box. The two
                // lines after it repeat the disabling that handler already does.
                rb_remote.Checked = true;
                tb_db_path.Enabled = false;
                bt_choose_book.Enabled = false;
            }
            else
            {
                // Any type other than "remote" lands here. The local handler then stores "local"
                // and copies DB_Path into the box.
                rb_local.Checked = true;
            }

            // Any value other than 1 selects title-first, and its handler stores 2. A stored 0,
            // for example, becomes 2.
            if (SettingsClass.ColumnsOrder == 1)
            {
                rb_by_author.Checked = true;
            }
            else
            {
                rb_by_title.Checked = true;
            }

            if (SettingsClass.Autoupdates == 1)
            {
                check_box_autoupdates.Checked = true;
                bt_check_updates.Enabled = false;
            }
            else
            {
                // The box starts unchecked, so setting false raises no event. That is why the
                // button is enabled here directly rather than by the handler.
                check_box_autoupdates.Checked = false;
                bt_check_updates.Enabled = true;
            }

            // Any nonzero value checks the box, and the handler then stores 1. A stored 5, for
            // example, becomes 1.
            if (SettingsClass.Rusearch == 0)
            {
                check_box_language.Checked = false;
            }
            else
            {
                check_box_language.Checked = true;
            }

            if (SettingsClass.AlertWindow == 1)
            {
                check_box_alert_window.Checked = true;
            }
            else
            {
                check_box_alert_window.Checked = false;
            }
        }

        /// <summary>
        /// The handler also fires when the button is cleared, so the Checked test keeps this work
        /// to selection only. Clearing the box here discards an unsaved path.
        /// </summary>
        private void rb_remote_Checked_Changed(object sender, EventArgs e)
        {
            if (rb_remote.Checked)
            {                
                SettingsClass.DB_Type = "remote";
                tb_db_path.Clear();
                tb_db_path.Enabled = false;
                bt_choose_book.Enabled = false;
            }
        }

        private void rb_local_Checked_Changed(object sender, EventArgs e)
        {
            if (rb_local.Checked)
            {                
                SettingsClass.DB_Type = "local";
                // The box is refilled from the stored DB_Path, not from any earlier edit, which
                // Escape never saved.
                tb_db_path.Text = SettingsClass.DB_Path;
                tb_db_path.Enabled = true;
                bt_choose_book.Enabled = true;
            }
        }

        private void rb_by_author_Checked_Changed(object sender, EventArgs e)
        {
            if (rb_by_author.Checked)
            {                
                // The two column orders are stored as 1 (author first) and 2 (title first).
                // Preferences_Load treats every value other than 1 as 2.
                SettingsClass.ColumnsOrder = 1;
            }
        }

        private void rb_by_title_Checked_Changed(object sender, EventArgs e)
        {
            if (rb_by_title.Checked)
            {                
                SettingsClass.ColumnsOrder = 2;
            }
        }

        private void check_box_autoupdates_Checked_Changed(object sender, EventArgs e)
        {
            // Manual checking is offered only while automatic updates are off. Each state of the
            // box sets the button's Enabled to the opposite value.
            if (check_box_autoupdates.Checked)
            {
                SettingsClass.Autoupdates = 1;
                bt_check_updates.Enabled = false;
            }
            else
            {                
                SettingsClass.Autoupdates = 0;
                bt_check_updates.Enabled = true;
            }
        }

        private void check_box_language_Checked_Changed(object sender, EventArgs e)
        {
            if (check_box_language.Checked)
            {
                SettingsClass.Rusearch = 1;
            }
            else
            {                
                SettingsClass.Rusearch = 0;
            }
        }

        private void check_box_alert_window_Checked_Changed(object sender, EventArgs e)
        {
            if (check_box_alert_window.Checked)
            {
                SettingsClass.AlertWindow = 1;
            }
            else
            {
                SettingsClass.AlertWindow = 0;
            }
        }

        /// <summary>
        /// Only the text box changes here. The chosen folder is validated and saved when Escape is
        /// pressed.
        /// </summary>
        private void bt_choose_book_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog FBD = new FolderBrowserDialog())
            {
                DialogResult result = FBD.ShowDialog();

                // If the dialog is cancelled or returns a blank path, the previous text stays as
                // it was.
                if (result == DialogResult.OK && !String.IsNullOrWhiteSpace(FBD.SelectedPath))
                {
                    this.tb_db_path.Text = FBD.SelectedPath;
                }
            }
        }

        /// <summary>
        /// As an async void event handler, this returns to the UI loop at the await. Nothing here
        /// stops a second click from starting another call while one is pending.
        /// </summary>
        private async void bt_check_updates_Click(object sender, EventArgs e)
        {
            await Updater.UpdateAsync(true);
        }

        /// <summary>
        /// components is disposed only if it is not null. The base class then disposes the form and
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up only the window and hooks Load and KeyDown. The child controls come from
        /// SetupControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1904, 1041);
            this.KeyPreview = true;
            this.Name = "Preferences";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "НАСТРОЙКИ";
            this.Load += new EventHandler(this.Preferences_Load);
            this.KeyDown += new KeyEventHandler(this.Preferences_KeyDown);
            this.ResumeLayout(false);
        }
    }
}
