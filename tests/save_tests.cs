/*
 * Tests saving. Edits in grids and text boxes mark the project unsaved, rejected entries are
 * turned back without marking it, and save writes every edit so a reopened file shows it. Close
 * with unsaved edits is refused with a message, save-as writes under a new name or reports a
 * cancel, and the submit button names the project file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace pckcsj_student.Tests
{
    public class save_tests : ui
    {
        /// <summary>
        /// Edits through the grid's editing control, as a user would, so EndEdit commits the text
        /// through the grid's own validation.
        /// </summary>
        static void edit(DataGridView g, int row, int col, string text)
        {
            g.CurrentCell = g.Rows[row].Cells[col];
            g.BeginEdit(true);
            g.EditingControl.Text = text;
            g.EndEdit();
        }

        [Fact]
        public unsafe void edits_mark_the_project_unsaved_and_save_writes_them()
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");
            get<TabControl>(lv, "tabControl1").SelectedIndex = 1;
            // First point with height_g 0, a point without a known height, whose height cell can
            // be edited.
            int unknown = Enumerable.Range(0, lv.szw_da->dcs).First(i => lv.szw_da->dian[i].height_g == 0);
            TextBox sigma0 = get<TextBox>(lv, "sigma0_tb"), sigmap = get<TextBox>(lv, "sigmap_tb");

            edit(get<DataGridView>(lv, "dt_dgv"), 0, 3, "1.234");
            Assert.False(lv.Proj_Saved);
            click(lv, "saveToolStripMenuItem");
            // "abc" is rejected: the cell keeps 1.234 and the project stays saved.
            edit(get<DataGridView>(lv, "dt_dgv"), 0, 3, "abc");
            Assert.True(lv.Proj_Saved);
            Assert.Equal("1.234", get<DataGridView>(lv, "dt_dgv").Rows[0].Cells[3].Value);
            edit(get<DataGridView>(lv, "dt_dgv_cd"), unknown, 1, "55.5");
            Assert.False(lv.Proj_Saved);
            click(lv, "saveToolStripMenuItem");
            // An empty height is rejected as well, so the cell keeps 55.5.
            edit(get<DataGridView>(lv, "dt_dgv_cd"), unknown, 1, "");
            Assert.True(lv.Proj_Saved);
            Assert.Equal("55.5", get<DataGridView>(lv, "dt_dgv_cd").Rows[unknown].Cells[1].Value);
            // "-" is entered first, as while typing, and the check covers only the final 2.5 and
            // the unsaved flag.
            sigma0.Text = "-";
            sigma0.Text = "2.5";
            Assert.False(lv.Proj_Saved);
            click(lv, "saveToolStripMenuItem");
            // Changed after the last save and left unsaved, for the close check below.
            sigmap.Text = "3.1";
            Assert.False(lv.Proj_Saved);

            answer_message();
            // With unsaved edits, close only shows 改写数据未存盘！; the window stays open and
            // lines_or_levels stays 2.
            click(lv, "closeToolStripMenuItem");
            Assert.Equal("改写数据未存盘！", message);
            Assert.False(lv.IsDisposed);
            Assert.Equal(2, main.lines_or_levels);
            click(lv, "saveToolStripMenuItem");
            click(lv, "closeToolStripMenuItem");

            lv = open_file(file);
            Assert.Equal("1.234", get<DataGridView>(lv, "dt_dgv").Rows[0].Cells[3].Value);
            Assert.Equal("55.5", get<DataGridView>(lv, "dt_dgv_cd").Rows[unknown].Cells[1].Value);
            Assert.Equal("2.5", get<TextBox>(lv, "sigma0_tb").Text);
            Assert.Equal("3.1", get<TextBox>(lv, "sigmap_tb").Text);
        }

        [Fact]
        public void save_as_writes_the_new_name_and_cancel_says_so()
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");
            SaveFileDialog dialog = get<SaveFileDialog>(lv, "saveFileDialog1");
            // A null path makes the save dialog press Cancel.
            answer_file(dialog, null);
            answer_message();
            click(lv, "saveAsToolStripMenuItem");
            Assert.Equal("存盘被取消！", message);

            string copy = Path.Combine(dir, "copy.szw");
            answer_file(dialog, copy);
            click(lv, "saveAsToolStripMenuItem");
            Assert.Equal(new FileInfo(file).Length, new FileInfo(copy).Length);
            Assert.Equal(copy, lv.Program_File_Name);
        }

        [Fact]
        public void submit_shows_the_project_file()
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");
            get<Button>(lv, "button1").PerformClick();
            Assert.Equal("请提交" + file, get<RichTextBox>(lv, "richTextBox2").Text);
        }
    }
}
