/*
 * Tests the 新建 command. The first test checks the generated network: the file is exactly one
 * record long, all points and lines are in range, there are exactly two known points, no line is a
 * self-loop or a repeat, every point lies on at least two lines, the network is connected, and
 * each length and height difference matches its points. The second test checks that a cancelled
 * dialog writes nothing and that answering 否 to an overwrite leaves both the existing file and the
 * open project as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace pckcsj_student.Tests
{
    public class new_tests : ui
    {
        [Fact]
        public unsafe void new_writes_and_shows_a_case_that_keeps_the_network_rules()
        {
            for_levels lv = open_window();
            string file = new_project(lv, "p1");

            Assert.Equal(sizeof(szw_tj), new FileInfo(file).Length);
            Assert.True(lv.Proj_Saved);
            szw_tj* da = lv.szw_da;
            int n = da->dcs, cs = da->cs;
            Assert.Equal(cs, get<DataGridView>(lv, "ct_dgv").Rows.Count - 1);
            Assert.Contains("王五", get<RichTextBox>(lv, "richTextBox1").Text);
            Assert.Contains("2021001", get<RichTextBox>(lv, "richTextBox1").Text);

            int benchmarks = 0;
            for (int i = 0; i < n; i++)
            {
                szw_dian d = da->dian[i];
                Assert.True(d.height > 0);
                if (d.height_g > 0)
                {
                    benchmarks++;
                    Assert.Equal(d.height, d.height_g);
                }
                // Coordinate limits: longitude 5000 gives 5000/100 + 20 = 70, inside [0, 409];
                // latitude 1000 gives 330 - 20 - 10 = 300, inside [0, 330].
                Assert.InRange(d.longitude / 100 + 20, 0, 409);
                Assert.InRange(330 - 20 - d.latitude / 100, 0, 330);
            }
            Assert.Equal(2, benchmarks);
            // cs > n - 2 means at least n - 1 lines, e.g. 9 for 10 points, the fewest that can
            // connect them.
            Assert.True(cs > n - 2);

            int[] degree = new int[n];
            int[] group = new int[n];
            for (int i = 0; i < n; i++)
            {
                group[i] = i;
            }
            var seen = new HashSet<(int, int)>();
            for (int i = 0; i < cs; i++)
            {
                szw_line ln = da->lines[i];
                szw_dian a = da->dian[ln.pn], b = da->dian[ln.rn];
                Assert.NotEqual(ln.pn, ln.rn);
                // Each pair is stored with the smaller index first, so 3->5 and 5->3 are the same
                // line, and a repeat makes Add return false.
                Assert.True(seen.Add((Math.Min(ln.pn, ln.rn), Math.Max(ln.pn, ln.rn))));
                degree[ln.pn]++;
                degree[ln.rn]++;
                // Merges two groups by relabelling every point of pn's group with rn's label. Once
                // all lines are processed, a single shared label means the network is connected.
                int from = group[ln.pn], to = group[ln.rn];
                for (int j = 0; j < n; j++)
                {
                    group[j] = group[j] == from ? to : group[j];
                }
                double dist = Math.Sqrt(Math.Pow(a.longitude - b.longitude, 2) + Math.Pow(a.latitude - b.latitude, 2));
                Assert.Equal(dist, ln.l, 6);
                // 2 mm per square-root km, with l in metres: a 4000 m line gives 0.004 m, so the
                // observed difference must lie within ±0.02 m of the true one.
                double sigma = 0.002 * Math.Sqrt(ln.l / 1000);
                Assert.InRange(ln.height - (b.height - a.height), -5 * sigma, 5 * sigma);
            }
            Assert.All(degree, d => Assert.True(d >= 2));
            Assert.All(group, g => Assert.Equal(group[0], g));
        }

        [Fact]
        public unsafe void cancel_writes_nothing_and_an_existing_file_answered_no_is_kept()
        {
            for_levels lv = open_window();
            answer_new("2021001", "王五", null);
            answer_message();
            click(lv, "newToolStripMenuItem");
            Assert.Equal("未新建项目！", message);
            // The temp folder stays empty, so the cancelled dialog created no file.
            Assert.Empty(Directory.GetFiles(dir));

            string p1 = new_project(lv, "p1");
            string old = Path.Combine(dir, "old");
            File.WriteAllBytes(old + ".szw", new byte[] { 1, 2, 3 });
            answer_new("2021002", "赵六", old);
            bool asked = false;
            // Presses 否 once the overwrite question is visible; asked proves that the question was
            // asked.
            answer(() =>
            {
                Form yn = Application.OpenForms["new_program_y_n"];
                if (yn == null || !yn.Visible)
                {
                    return false;
                }
                asked = true;
                get<Button>(yn, "no_bt").PerformClick();
                return true;
            });
            click(lv, "newToolStripMenuItem");
            Assert.True(asked);
            // After 否 the save still targets p1: old.szw keeps its bytes 1, 2, 3, and the record
            // keeps the first name.
            click(lv, "saveToolStripMenuItem");
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(old + ".szw"));
            Assert.Equal(p1, lv.Program_File_Name);
            Assert.Equal("王五", wchar_util.to_string(lv.szw_da->nm));
        }
    }
}
