/*
 * Provides helpers for showing and searching books. An author counter works on comma-separated
 * author text. A list view uses that counter to drop items when the collections setting is 0. A
 * case-insensitive substring test is registered with SQLite as the function CustomLike.
 */
using System;
using System.Data.SQLite;

namespace Atheneum
{
    public static class StringExtensions
    {
        // The authors of one book are one text, their names separated by commas.
        public static bool HasMore3Authors(this string authors)
        {
            int count = 0;
            // Blank segments are skipped, so "A, B, , C, D" counts 4 and returns true, while
            // "A,B,C" returns false.
            foreach (string name in authors.Split(','))
            {
                if (name.Trim() != string.Empty) { count++; }
            }
            return count > 3;
        }
    }

    public class CustomListView : System.Windows.Forms.ListView
    {
        public int Collections
        {
            get
            {
                return SettingsClass.collections;
            }
        }

        /// <summary>
        /// Collections re-reads the settings file on every call. The first sub-item holds the
        /// item's own text.
        /// </summary>
        public void AddFiltered(System.Windows.Forms.ListViewItem item)
        {
            if (Collections == 0)
            {
                if (item.SubItems[0].Text.HasMore3Authors()) 
                { 
                    return; 
                }
                else
                {
                    this.Items.Add(item);
                }
            }
            else
            {
                this.Items.Add(item);
            }
        }
    }

    [SQLiteFunction(Name = "CustomLike", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class CustomLike : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args.Length != 2 || args[0] == null || args[1] == null || args[0] is DBNull || args[1] is DBNull)
                return null;

            string text = args[0].ToString();
            string substring = args[1].ToString();

            // An empty substring matches any text because IndexOf returns 0. Null or DBNull
            // arguments return null instead.
            return text.IndexOf(substring, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
