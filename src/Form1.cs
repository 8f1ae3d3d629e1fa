/*
 * Builds the main search window entirely in code: a top panel holding the query box and two
 * buttons, over a details list that fills the rest of the form. A search either downloads
 * library.db or takes it from the stored folder, depending on DB_Type. It then selects the author
 * and title rows that match the query and passes each one to the list's AddFiltered. Load may
 * start an update check, and the preferences dialog is modal, with the column order reapplied once
 * it closes. The form keeps no copies of settings and reads SettingsClass each time it needs one.
 */
using System;
using System.Configuration;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Atheneum
{
    public class Form1 : Form
    {
        private Panel panel1;
        private TextBox tb_query;
        private Button bt_search;
        private Button bt_preferences;
        private CustomListView listView1;
        /// <summary>
        /// Stays null because InitializeComponent creates no container, which is why Dispose checks
        /// it before disposing.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// SetupControls must run before ApplyColumnsOrder, because listView1 is null until
        /// SetupControls creates it.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            SetupControls();
            ApplyColumnsOrder();
        }

        /// <summary>
        /// Positions are absolute: the search button starts at 416, which is 8 past the end of the
        /// box (8 + 400).
        /// </summary>
        private void SetupControls()
        {
            this.listView1 = new CustomListView();
            this.listView1.View = View.Details;
            this.listView1.FullRowSelect = true;
            this.listView1.Dock = DockStyle.Fill;
            // Column 0 holds the author sub-item and column 1 the title, matching the order of the
            // string array built for each row.
            this.listView1.Columns.Add("Автор", 400);
            this.listView1.Columns.Add("Название", 500);

            this.panel1 = new Panel();
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Height = 40;
            this.tb_query = new TextBox();
            this.tb_query.Location = new Point(8, 10);
            this.tb_query.Width = 400;
            this.bt_search = new Button();
            this.bt_search.Text = "Найти";
            this.bt_search.AutoSize = true;
            this.bt_search.Location = new Point(416, 8);
            this.bt_search.Click += new EventHandler(this.bt_search_Click);
            this.bt_preferences = new Button();
            this.bt_preferences.Text = "Настройки";
            this.bt_preferences.AutoSize = true;
            this.bt_preferences.Location = new Point(512, 8);
            this.bt_preferences.Click += new EventHandler(this.bt_preferences_Click);
            this.panel1.Controls.Add(this.tb_query);
            this.panel1.Controls.Add(this.bt_search);
            this.panel1.Controls.Add(this.bt_preferences);

            // The list is added first so that it fills what the panel docked on top leaves.
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
        }

        /// <summary>
        /// Any value other than 1, for example 2, gives the author column DisplayIndex 1, so the
        /// title column shows first.
        /// </summary>
        private void ApplyColumnsOrder()
        {
            // Only 1 shows the author first (Preferences' rule). The display order changes, not the
            // sub-items: AddFiltered reads the authors from SubItems[0].
            this.listView1.Columns[0].DisplayIndex = SettingsClass.ColumnsOrder == 1 ? 0 : 1;
        }

        /// <summary>
        /// The handler is async void because it is an event handler, so Load returns at the first
        /// await and the form can show while the version check is still running.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            if (SettingsClass.Autoupdates == 1)
            {
                await Updater.UpdateAsync(false);
            }
        }

        private void bt_search_Click(object sender, EventArgs e)
        {
            // The list is cleared before the try, so a failed search leaves it empty rather than
            // showing the previous results.
            this.listView1.Items.Clear();
            try
            {
                string dbFile;
                // Any DB_Type other than "remote" reads library.db from the DB_Path folder.
                if (SettingsClass.DB_Type == "remote")
                {
                    // The copy in the startup folder is downloaded again on every search and
                    // replaces the last one. Server is joined to the file name by plain
                    // concatenation, so it needs its trailing slash.
                    dbFile = Path.Combine(Application.StartupPath, "library.db");
                    using (WebClient client = new WebClient())
                    {
                        // Written only once the whole file has come, so a failed download leaves
                        // no empty library.db behind.
                        File.WriteAllBytes(dbFile, client.DownloadData(ConfigurationManager.AppSettings["Server"] + "library.db"));
                    }
                }
                else
                {
                    dbFile = Path.Combine(SettingsClass.DB_Path, "library.db");
                }

                // FailIfMissing keeps SQLite from making an empty catalogue where there is none.
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + dbFile + ";FailIfMissing=True"))
                {
                    connection.Open();
                    // The query text is bound as @q and used in both places, so it is never parsed
                    // as SQL. The tests expect an empty query to match every row except one whose
                    // fields are NULL.
                    string sql = "SELECT author, title FROM books WHERE (CustomLike(author, @q) OR CustomLike(title, @q))";
                    SQLiteCommand command = new SQLiteCommand(connection);
                    command.Parameters.AddWithValue("@q", this.tb_query.Text);
                    // Any nonzero value turns on the Russian-only filter.
                    if (SettingsClass.Rusearch != 0)
                    {
                        sql += " AND lang = @lang";
                        command.Parameters.AddWithValue("@lang", "ru");
                    }
                    // The command text is set only after the optional clause is added, so it
                    // matches the parameters bound.
                    command.CommandText = sql;
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Convert.ToString turns a DBNull field into an empty string. Rows go
                            // through AddFiltered, which can leave a row out: SearchTests expects
                            // a four-author book to be dropped while collections is 0.
                            this.listView1.AddFiltered(new ListViewItem(new string[]
                                { Convert.ToString(reader["author"]), Convert.ToString(reader["title"]) }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before the error stay listed, and the return skips the completion
                // message.
                MessageBox.Show("ПОИСК НЕ УДАЛСЯ: " + ex.Message, "ОШИБКА!",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (SettingsClass.AlertWindow == 1)
            {
                // Items.Count counts the rows AddFiltered kept, not the rows that were read.
                MessageBox.Show("ЗАГРУЗКА ЗАВЕРШЕНА. ПОКАЗАНО КНИГ: " + this.listView1.Items.Count + ".", "ГОТОВО",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void bt_preferences_Click(object sender, EventArgs e)
        {
            using (Preferences preferences = new Preferences())
            {
                preferences.ShowDialog(this);
            }
            // Runs after the dialog closes, whatever its result, so a changed column order shows
            // at once.
            ApplyColumnsOrder();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 600);
            this.Name = "Form1";
            this.Text = "Atheneum";
            this.Load += new EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }
    }
}
