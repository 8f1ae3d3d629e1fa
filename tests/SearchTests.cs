/*
 * Creates a four-row catalogue in a fresh folder and searches it through Form1's real controls. It
 * checks matching in any case, the effects of collections and Rusearch, and the default column
 * order. The rows are an English Tolkien book, a Russian Tolstoy book, an English book by four
 * authors with "tolkien" in its title, and a Russian row whose author and title are NULL.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Atheneum.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// PerformClick runs the click handler synchronously, so the items are complete when they
        /// are read. Each pair is returned in sub-item order, author then title, whatever the
        /// columns' DisplayIndex.
        /// </summary>
        static string[][] Search(Form1 form, string query)
        {
            Control panel = form.Controls.OfType<Panel>().Single();
            panel.Controls.OfType<TextBox>().Single().Text = query;
            panel.Controls.OfType<Button>().Single(b => b.Text == "Найти").PerformClick();
            return form.Controls.OfType<CustomListView>().Single().Items.Cast<ListViewItem>()
                .Select(item => new[] { item.SubItems[0].Text, item.SubItems[1].Text }).ToArray();
        }

        [Fact]
        public void SearchListsTheLocalCatalogueByItsRules()
        {
            string folder = TestSettings.Fresh();
            // DB_Path is later set to this folder, and the form appends library.db to it.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "library.db")))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE books(author TEXT, title TEXT, lang TEXT);" +
                    "INSERT INTO books VALUES ('Tolkien John', 'The Hobbit', 'en');" +
                    "INSERT INTO books VALUES ('Толстой Лев', 'Война и мир', 'ru');" +
                    "INSERT INTO books VALUES ('Ann, Bob, Cid, Dan', 'A tolkien reader', 'en');" +
                    "INSERT INTO books VALUES (NULL, NULL, 'ru');", connection).ExecuteNonQuery();
            }
            SettingsClass.DB_Type = "local";
            SettingsClass.DB_Path = folder;

            using (Form1 form = new Form1())
            {
                form.Show();
                // No ColumnsOrder stored: the title column is shown first.
                Assert.Equal(1, form.Controls.OfType<CustomListView>().Single().Columns[0].DisplayIndex);

                // Any case; the book of four authors is left out while collections is 0.
                Assert.Equal(new[] { new[] { "Tolkien John", "The Hobbit" } }, Search(form, "TOLK"));
                // The value stays set for the searches that follow. For "tolk" it adds the
                // four-author book, which matches by its title, giving 2.
                SettingsClass.collections = 1;
                Assert.Equal(2, Search(form, "tolk").Length);

                // Empty query: every book but the one whose fields are NULL; Russian-only keeps ru.
                Assert.Equal(3, Search(form, "").Length);
                // Adding lang = 'ru' leaves two rows, and the NULL row still fails the match, so
                // only Tolstoy remains.
                SettingsClass.Rusearch = 1;
                Assert.Equal(new[] { new[] { "Толстой Лев", "Война и мир" } }, Search(form, ""));
            }
        }
    }
}
