/*
 * Tests opening .szw files. A project made by 新建, closed and reopened shows the same grids and
 * info text and counts as saved. A file one byte too long, with one flipped name byte or with a
 * changed first field is refused with a message; the window then closes and lines_or_levels
 * returns to 0.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace pckcsj_student.Tests
{
    public class open_tests : ui
    {
        static string[] rows(DataGridView g)
        {
            // Joins each row's cell values with "|", so whole grids compare as string arrays.
            return g.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray();
        }

        [Fact]
        public void a_saved_file_reopens_with_the_same_tables()
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");
            string[] ct = rows(get<DataGridView>(lv, "ct_dgv")), cd = rows(get<DataGridView>(lv, "dt_dgv_cd"));
            string info = get<RichTextBox>(lv, "richTextBox1").Text + get<RichTextBox>(lv, "richTextBox2").Text;
            click(lv, "closeToolStripMenuItem");

            lv = open_file(file);
            Assert.Equal(ct, rows(get<DataGridView>(lv, "ct_dgv")));
            Assert.Equal(cd, rows(get<DataGridView>(lv, "dt_dgv_cd")));
            Assert.Equal(info, get<RichTextBox>(lv, "richTextBox1").Text + get<RichTextBox>(lv, "richTextBox2").Text);
            Assert.True(lv.Proj_Saved);
        }

        [Theory]
        [InlineData("length", "文件格式错误，请正确选择文件！")]
        [InlineData("name", "文件已被非法修改！")]
        [InlineData("istype", "文件格式错误，请正确选择文件！")]
        public unsafe void a_wrong_or_changed_file_is_refused_and_the_window_closes(string change, string expected)
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");
            byte[] data = File.ReadAllBytes(file);
            // Byte offset of nm inside the record, which is also its offset in the file because
            // the file holds the raw record.
            int nm = (int)((byte*)lv.szw_da->nm - (byte*)lv.szw_da);
            click(lv, "closeToolStripMenuItem");
            if (change == "length")
            {
                data = data.Concat(new byte[] { 0 }).ToArray();
            }
            if (change == "name")
            {
                // Flipping one bit keeps the length and istype intact, so only a content check can
                // catch it, and it gets a different message from a format error.
                data[nm] ^= 1;
            }
            if (change == "istype")
            {
                // On a little-endian machine byte 0 is the low byte of istype, the first field.
                data[0] = 1;
            }
            File.WriteAllBytes(file, data);

            answer_message();
            lv = open_file(file);
            Assert.Equal(expected, message);
            Assert.True(lv.IsDisposed);
            Assert.Equal(0, main.lines_or_levels);
        }
    }
}
