/*
 * Round trip through a workbook. Export writes the line and point tables and one picture to the
 * first sheet. The test then edits column 4 (lines) and column 7 (points) with ClosedXML, and
 * import loads them back into the grids, leaving the project unsaved.
 */
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;

namespace pckcsj_student.Tests
{
    public class excel_tests : ui
    {
        [Fact]
        public unsafe void export_writes_the_tables_and_picture_and_import_reads_columns_4_and_7()
        {
            for_levels lv = open_window();
            new_project(lv, "p1");
            szw_tj* da = lv.szw_da;
            string book = Path.Combine(dir, "p1.xlsx"), changed = Path.Combine(dir, "changed.xlsx");
            answer_file(get<SaveFileDialog>(lv, "saveFileDialog1"), book);
            click(lv, "exportToolStripMenuItem");

            using (XLWorkbook wb = new XLWorkbook(book))
            {
                IXLWorksheet ws = wb.Worksheet(1);
                Assert.Equal("高差平差值（m）", ws.Cell(1, 4).GetString());
                Assert.Equal("待定点高程平差值", ws.Cell(1, 7).GetString());
                Assert.Single(ws.Pictures);
                for (int i = 0; i < da->cs; i++)
                {
                    // Line rows start at row 2, under the header: column 1 shows " pn -> rn", and
                    // column 3 shows the height difference rounded to 3 decimals.
                    Assert.Equal(" " + da->lines[i].pn + " -> " + da->lines[i].rn, ws.Cell(i + 2, 1).GetString());
                    Assert.Equal(System.Math.Round(da->lines[i].height, 3), ws.Cell(i + 2, 3).GetDouble());
                    // Row 2 gets text and the other rows get 0.5 + i, so import meets one value
                    // that is not a number; the grid must show "0" for it.
                    ws.Cell(i + 2, 4).Value = i == 0 ? (object)"abc" : 0.5 + i;
                }
                for (int i = 0; i < da->dcs; i++)
                {
                    // Each point row begins, after trimming, with the point's index.
                    Assert.StartsWith(i.ToString(), ws.Cell(i + 2, 6).GetString().Trim());
                    ws.Cell(i + 2, 7).Value = 100.25 + i;
                }
                wb.SaveAs(changed);
            }

            answer_file(get<OpenFileDialog>(lv, "openFileDialog1"), changed);
            click(lv, "importToolStripMenuItem");
            Assert.False(lv.Proj_Saved);
            DataGridView lines = get<DataGridView>(lv, "dt_dgv"), points = get<DataGridView>(lv, "dt_dgv_cd");
            for (int i = 0; i < da->cs; i++)
            {
                Assert.Equal(i == 0 ? "0" : (0.5 + i).ToString(), lines.Rows[i].Cells[3].Value);
            }
            for (int i = 0; i < da->dcs; i++)
            {
                double given = System.Math.Round(da->dian[i].height * 1000) / 1000;
                // Known points (height_g > 0) keep their stored height, shown to 3 decimals and
                // followed by （已知值）. Only unknown points take the imported value, e.g. row i = 2
                // shows 102.25.
                Assert.Equal(da->dian[i].height_g > 0 ? given + "（已知值）" : (100.25 + i).ToString(), points.Rows[i].Cells[1].Value);
                // Every known point has height_pc equal to 0.
                Assert.True(da->dian[i].height_g == 0 || da->dian[i].height_pc == 0);
            }
        }
    }
}
