/*
 * Base class for the UI tests. Each test gets a fresh, shown main form and its own temp folder,
 * both removed in Dispose, and reaches private fields by reflection. A modal dialog blocks the
 * click that opens it, so its answer must be queued before the click. Parallel runs are off
 * because Application.OpenForms is shared, so parallel tests could answer each other's dialogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using pckcsj_student;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace pckcsj_student.Tests
{
    // Drives the program as a user would: menu items clicked, modal dialogs answered from a
    // WinForms timer that ticks inside the dialog's own message loop.
    public class ui : IDisposable
    {
        /// <summary>
        /// A GUID-named folder under the temp path keeps each test's files apart, and Dispose
        /// deletes it with its contents.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "szw_" + Guid.NewGuid().ToString("N"));
        protected readonly Form1 main = new Form1();
        /// <summary>
        /// Text of the last message box caught by answer_message; it stays null if none appeared.
        /// </summary>
        protected string message;

        public ui()
        {
            Directory.CreateDirectory(dir);
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
            Directory.Delete(dir, true);
        }

        protected static T get<T>(object o, string name)
        {
            // Walks up the base types, because GetField on a derived type does not return private
            // fields declared in its base classes.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                {
                    return (T)f.GetValue(o);
                }
            }
            throw new MissingFieldException(name);
        }

        protected static void click(object form, string item)
        {
            get<ToolStripMenuItem>(form, item).PerformClick();
        }

        protected for_levels open_window()
        {
            click(main, "levelsToolStripMenuItem");
            // The new window is the last MDI child; if Form1 refused to open one, this returns an
            // earlier window, or throws on an empty list.
            return (for_levels)main.MdiChildren.Last();
        }

        protected for_levels open_file(string file)
        {
            for_levels lv = open_window();
            answer_file(get<OpenFileDialog>(lv, "openFileDialog1"), file);
            click(lv, "openToolStripMenuItem");
            return lv;
        }

        protected static void answer(Func<bool> step)
        {
            // Ticks every 50 ms; a step that returns false is retried on the next tick, and one
            // that returns true stops and disposes the timer.
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                if (step())
                {
                    t.Stop();
                    t.Dispose();
                }
            };
            t.Start();
        }

        // 新建 dialog: fill it and press 确定, or 取消 when file is null
        protected static void answer_new(string xh, string nm, string file)
        {
            answer(() =>
            {
                // Only a visible dialog counts, so a tick that comes before ShowDialog has shown
                // it simply retries.
                new_program d = Application.OpenForms.OfType<new_program>().FirstOrDefault(f => f.Visible);
                if (d == null)
                {
                    return false;
                }
                get<TextBox>(d, "xh_tb").Text = xh;
                get<TextBox>(d, "nm_tb").Text = nm;
                get<TextBox>(d, "file_tb").Text = file ?? "";
                get<Button>(d, file == null ? "cancel_bt" : "ok_bt").PerformClick();
                return true;
            });
        }

        // Mono's file dialog is a managed form: type the name and press Open/Save, or Cancel when path is null
        protected static void answer_file(FileDialog dialog, string path)
        {
            answer(() =>
            {
                // form, cancelButton, fileNameComboBox and openSaveButton are private fields of
                // Mono's dialog; where they are missing, get throws MissingFieldException inside
                // the tick.
                if (!get<Form>(dialog, "form").Visible)
                {
                    return false;
                }
                if (path == null)
                {
                    get<Button>(dialog, "cancelButton").PerformClick();
                    return true;
                }
                get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                get<Button>(dialog, "openSaveButton").PerformClick();
                return true;
            });
        }

        // a MessageBox: keep its text in message and press its button
        protected void answer_message()
        {
            answer(() =>
            {
                // Matched by type name; msgbox_text and buttons are private fields of that form,
                // and the first button is pressed.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                {
                    return false;
                }
                message = get<string>(box, "msgbox_text");
                get<Button[]>(box, "buttons")[0].PerformClick();
                return true;
            });
        }

        protected string new_project(for_levels lv, string name)
        {
            string file = Path.Combine(dir, name);
            answer_new("2021001", "王五", file);
            click(lv, "newToolStripMenuItem");
            // The dialog gets the name without an extension, and the tests expect the project to
            // be saved under it with .szw added.
            return file + ".szw";
        }
    }
}
