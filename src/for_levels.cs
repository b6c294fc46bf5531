/*
 * Runs one levelling-network project window: it generates a random network of points and lines,
 * shows it as a drawing and in grids, and saves the whole project as a raw byte copy of one
 * unmanaged szw_tj record. Every handler reads or writes that single record through szw_da, and
 * edits in the grids or text boxes clear Proj_Saved until to_file succeeds. Opening a file copies
 * its bytes back into the record, then checks the record's size, a checksum over the date, student
 * id and name fields, and the type tag 2. The Paint handler also writes the drawing to yyy.bmp in
 * Work_Dir, and the Excel export embeds that file. The Excel export and import use the same row
 * and column layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Ms_Excel = Microsoft.Office.Interop.Excel;
namespace pckcsj_student
{
    public partial class for_levels : Form
    {
        /// <summary>
        /// Parent form set by z_father_to_son; z_change_works casts it to Form1, so it must be set
        /// before the form closes.
        /// </summary>
        public Object f_form_ptr;
        public new_program_y_n new_pro_y_n;
        public new_program new_program_diag;
        public String Program_File_Name;
        public String Work_Dir;
        /// <summary>
        /// Off-screen copy of the network drawing; graph_paint rebuilds, saves and disposes it on
        /// every paint.
        /// </summary>
        public Bitmap Bt;
        public readonly z_math zz;
        public bool password_is_right, is_author;
        /// <summary>
        /// True only after a successful save or open; grid edits, text box changes and Excel import
        /// set it false, and the Close menu item refuses to close while it is false.
        /// </summary>
        public bool Proj_Saved;
        /// <summary>
        /// Unmanaged project record shared by every method; allocated in the constructor and freed
        /// in Dispose, and its raw bytes are the file format.
        /// </summary>
        public unsafe szw_tj* szw_da;
        public int szw_cd_all = 0;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem selectszwToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.DataGridView ct_dgv;
        private System.Windows.Forms.Panel graph_p;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.DataGridView dt_dgv;
        private System.Windows.Forms.DataGridView dt_dgv_cd;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.TextBox sigma0_tb;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox sigmap_tb;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.RichTextBox richTextBox2;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.Panel work_p;
        private System.ComponentModel.Container components;
        public for_levels()
        {
            zz = new z_math();
            unsafe
            {
                InitializeComponent();
                // The record lives in unmanaged memory so its bytes can be written and read
                // directly; it is then default-initialised and the point and line counts zeroed,
                // which makes graph_paint draw nothing until a project exists.
                szw_da = (szw_tj*)Marshal.AllocHGlobal(sizeof(szw_tj)).ToPointer();
                *szw_da = new szw_tj();
                szw_da->dcs = 0;
                szw_da->cs = 0;
                new_program_diag = new new_program();
                new_pro_y_n = new new_program_y_n();
                Proj_Saved = true;
            }
        }
        public void z_father_to_son(Object a)
        {
            f_form_ptr = a;
        }
        /// <summary>
        /// Values other than 0, 1 and 2 leave the parent's lines_or_levels unchanged.
        /// </summary>
        public void z_change_works(int a)
        {
            Form1 f_form;
            f_form = (Form1)f_form_ptr;
            if (a == 1)
            {
                f_form.lines_or_levels = a;
            }
            if (a == 2)
            {
                f_form.lines_or_levels = a;
            }
            if (a == 0)
            {
                f_form.lines_or_levels = a;
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dispose_components();
            }
            unsafe
            {
                // Setting the pointer to null after freeing means a second Dispose call does not
                // free the block again.
                if (szw_da != null)
                {
                    Marshal.FreeHGlobal((IntPtr)szw_da);
                    szw_da = null;
                }
            }
            base.Dispose(disposing);
        }

        private void dispose_components()
        {
            if (components != null) { components.Dispose(); }
        }

        /// <summary>
        /// The target buffer must hold s.Length + 1 chars, because a zero terminator is written
        /// after the last character and the copy itself checks no bound.
        /// </summary>
        private unsafe void string_to_wchar(String s, char* wl)
        {
            int i;
            for (i = 0; i < s.Length; i++)
            {
                *(wl + i) = s[i];
            }
            *(wl + i) = (char)0;
        }
        private unsafe void wchar_to_string(char* wl,String s)
        {
            int i;
            

            s = "";
            for (i = 0; *(wl + i) != (char)0; i++)
            {
                s = s + (*(wl + i));

            }

        }
        /// <summary>
        /// Writes the record's raw bytes to Program_File_Name, creating the file if needed; returns
        /// false only when access is refused, and the caller stores that result in Proj_Saved.
        /// </summary>
        private unsafe Boolean to_file() {

            int i;
            FileStream fs = null;
            int length;
            byte[] vdata = null;
            Boolean status = false;
            sbyte* ptr;
            DateTime t_time;
            try
            {
                if (File.Exists(Program_File_Name))
                {
                    fs = new FileStream(Program_File_Name, System.IO.FileMode.Open,
                    System.IO.FileAccess.ReadWrite, System.IO.FileShare.Write);
                }
                else
                {
                    fs = new FileStream(Program_File_Name, System.IO.FileMode.Create,
                    System.IO.FileAccess.ReadWrite, System.IO.FileShare.Write);

                }
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show("存盘被取消！");
                return status;
            }
            t_time = System.DateTime.Now;

            // The timestamp must be stored before the checksum is taken, because keywords_checksum
            // includes the dt field; reversing the two would make the file fail the check on open.
            string_to_wchar(t_time.ToString("yyyy/MM/dd hh:mm:ss"), szw_da->dt);
            szw_da->checksum = keywords_checksum();
            length = sizeof(szw_tj);

            vdata = new byte[length];

            ptr = (sbyte*)szw_da;

            // Byte-by-byte copy of the whole struct, so the file is always exactly sizeof(szw_tj)
            // bytes, which is the size openToolStripMenuItem_Click demands.
            for (i = 0; i < length; i++)
            {
                vdata[i] = (byte)(*(ptr + i));
            }
            fs.Write(vdata, 0, length);
            fs.Close();
            status = true;
            return status;


        }
        /// <summary>
        /// Row i of ct_dgv is line i of the record; column 1 is the observed height difference and
        /// column 2 the length in kilometres.
        /// </summary>
        private unsafe void disp_ct_tab()
        {
            int i, pn, rn;
            String s;
            double d1;
            string[] rows;
            ct_dgv.Rows.Clear();

            for (i = 0; i < szw_da->cs; i++)
            {
                pn = szw_da->lines[i].pn;
                rn = szw_da->lines[i].rn;
                s = " " + pn.ToString() + " -> " + rn.ToString();
                rows = new string[] { s };
                ct_dgv.Rows.Add(rows);
                // Rounds metres to millimetres, e.g. 12.34567 becomes 12346 / 1000 = 12.346.
                d1 = Math.Round(szw_da->lines[i].height * 1000) / 1000;
                ct_dgv.Rows[i].Cells[1].Value = d1.ToString();
                // The length is stored in metres and shown in kilometres to three decimals, e.g.
                // 5234.6 rounds to 5235 and shows as 5.235.
                d1 = Math.Round(szw_da->lines[i].l) / 1000;
                ct_dgv.Rows[i].Cells[2].Value = d1.ToString();

            }

        }


        /// <summary>
        /// Fills the adjustment tab; row order matches record order, which the CellEndEdit handlers
        /// rely on to map a row index straight back to lines[n] or dian[n].
        /// </summary>
        private unsafe void disp_dt_tab()
        {
            int i, pn, rn;
            String s;
            double d1;
            string[] rows;
            dt_dgv.Rows.Clear();
            dt_dgv_cd.Rows.Clear();
            double s0 = szw_da->s0;
            // Setting these texts fires the TextChanged handlers, but they ignore a value equal to
            // the stored one, so redisplay does not clear Proj_Saved.
            sigma0_tb.Text = s0.ToString();
            double sp = szw_da->sp;
            sigmap_tb.Text = sp.ToString();
            for (i = 0; i < szw_da->cs; i++)
            {
                pn = szw_da->lines[i].pn;
                rn = szw_da->lines[i].rn;
                s = " " + pn.ToString() + " -> " + rn.ToString();
                rows = new string[] { s };
                dt_dgv.Rows.Add(rows);
                d1 = Math.Round(szw_da->lines[i].l) / 1000;
                dt_dgv.Rows[i].Cells[1].Value = d1.ToString();
                d1 = Math.Round(szw_da->lines[i].height * 1000) / 1000;
                dt_dgv.Rows[i].Cells[2].Value = d1.ToString();
                d1 = Math.Round(szw_da->lines[i].corr * 1000) / 1000;
                dt_dgv.Rows[i].Cells[3].Value = d1.ToString();


            }
            for (i = 0; i < szw_da->dcs; i++)
            {
                rows = new string[] { "   "+i.ToString() };
                dt_dgv_cd.Rows.Add(rows);
                // A positive height_g marks a reference point with a known height: its row is
                // drawn red, locked, and shows the known height with a suffix instead of the
                // adjusted height_pc.
                if (szw_da->dian[i].height_g > 0)
                {
                    DataGridViewRow row = dt_dgv_cd.Rows[i];
                    row.DefaultCellStyle.ForeColor = Color.Red;
                    d1 = Math.Round(szw_da->dian[i].height*1000) / 1000;
                    dt_dgv_cd.Rows[i].Cells[1].Value = d1.ToString()+"（已知值）";
                    dt_dgv_cd.Rows[i].Cells[1].ReadOnly = true;
                }
                else
                {
                    d1 = Math.Round(szw_da->dian[i].height_pc * 1000) / 1000;
                    dt_dgv_cd.Rows[i].Cells[1].Value = d1.ToString();
                }
            }

        }
        /// <summary>
        /// Fills the two status boxes: name, student id (or a prompt when it is blank) and case
        /// number, then point count, line count and the indices of the reference points.
        /// </summary>
        private unsafe void disp_ts()
        {
            String s;
           
            
          
            s = wchar_util.to_string(szw_da->nm);
            // An empty stored name falls back to a fixed placeholder, and is_author replaces any
            // name with another fixed one.
            if (s == "")
            {
                s = "张三";
            }
            if (is_author)
            {
                s = "李四";
            }
            richTextBox1.Text = "姓名：" + s + "    "+ "\n";
            
            s = wchar_util.to_string(szw_da->xh);
            if (s.Trim() == "")
            {
                richTextBox1.AppendText("请输入学号（新建）！" + "\n");
            }
            else

            {

                richTextBox1.AppendText("学号：" + s + "\n");

            }
            int n = szw_da->cht;
            richTextBox1.AppendText("本案编号：" + n.ToString());

            int ccp = szw_da->dcs;
            richTextBox2.Text = "本案水准点数：" + ccp.ToString() + "\n";
            ccp = szw_da->cs;
            richTextBox2.AppendText("本案路线数：" + ccp.ToString() + "\n");
            richTextBox2.AppendText("本案基准点号：");
            for (int i = 0; i < szw_da->dcs; i++)
            {
                if (szw_da->dian[i].height_g > 0)
                {
                    richTextBox2.AppendText(" " + i.ToString() + " ");
                }

            }


        }
        /// <summary>
        /// Draws each line on both the panel and the bitmap Bt: a blue arrow from the start point
        /// to the line's midpoint shows the direction pn to rn, then a plain line to the end point.
        /// </summary>
        private unsafe void graph_paint(Panel MyPanel)
        {
            int i;
            Graphics gm1 = null;
            Graphics gm = null;
            if (szw_da->dcs == 0)
            {
                return;
            }
            gm1 = MyPanel.CreateGraphics();


            gm1.Clear(this.BackColor);
            Bt = new Bitmap(graph_p.Width, graph_p.Height);
            gm = Graphics.FromImage(Bt);
            Pen p = new Pen(Color.Red);
            Pen pen, pen1;
            pen = new Pen(Color.Blue, 1f);
            pen1 = new Pen(Color.Blue);
            pen.CustomEndCap = new System.Drawing.Drawing2D.AdjustableArrowCap(4, 3);
            Font myfont = new Font("宋体", 10);
            SolidBrush mySolidBrush1 = new SolidBrush(Color.Red);
            for (i = 0; i < szw_da->cs; i++)
            {
                int id1, id2;
                int x1, y1, x2, y2;
                int px, py;
                id1 = szw_da->lines[i].pn;
                id2 = szw_da->lines[i].rn;
                // Coordinates are scaled by 1/100 and offset 20 pixels from the left and bottom,
                // with y flipped; e.g. longitude 18000 and latitude 14000 on a 330-pixel panel
                // land at x = 200, y = 330 - 20 - 140 = 170.
                px = (int)(0.5 * (szw_da->dian[id1].longitude + szw_da->dian[id2].longitude) / 100);
                py = (int)(0.5 * (szw_da->dian[id1].latitude + szw_da->dian[id2].latitude) / 100);
                x1 = (int)(szw_da->dian[id1].longitude);
                y1 = (int)(szw_da->dian[id1].latitude);                
                x2 = (int)(szw_da->dian[id2].longitude);
                y2 = (int)(szw_da->dian[id2].latitude);
                gm1.DrawLine(pen, x1/100+ 20, graph_p.Height - 20 - y1/100, px + 20, graph_p.Height-20  - py);
                gm.DrawLine(pen, x1/100 + 20, graph_p.Height - 20 - y1/100, px + 20, graph_p.Height-20 - py);
                gm1.DrawLine(pen1, x1/100 + 20, graph_p.Height - 20 - y1/100, x2/100 + 20, graph_p.Height -20  - y2/100);
                gm.DrawLine(pen1, x1/100 + 20, graph_p.Height - 20 - y1/100, x2/100 + 20, graph_p.Height -20  - y2/100);
            }
            for (i = 0; i < szw_da->dcs; i++)
            {
                int x, y;
                // Here x holds latitude and y holds longitude, so y/100 is the horizontal
                // position, matching the line drawing above.
                x = (int)(szw_da->dian[i].latitude);
                y = (int)(szw_da->dian[i].longitude);
                gm1.DrawEllipse(p, y/100 + 20-3, graph_p.Height - 20 - x/100-3, 6, 6);
                gm.DrawEllipse(p, y/100 + 20-3, graph_p.Height - 20 - x/100-3, 6, 6);
                // Reference points get a filled 10-pixel red disc over the 6-pixel circle.
                if (szw_da->dian[i].height_g > 0)
                {
                    gm1.FillEllipse(mySolidBrush1, y/100 + 20-5, graph_p.Height -20 - x/100-5, 10, 10);
                    gm.FillEllipse(mySolidBrush1, y/100 + 20-5, graph_p.Height - 20 - x/100-5, 10, 10);
                }
                gm1.DrawString(" " + i.ToString(), myfont, Brushes.Black, y / 100 + 20, graph_p.Height - 20 - x / 100-4);
                gm.DrawString(" " + i.ToString(), myfont, Brushes.Black, y / 100 + 20, graph_p.Height - 20 - x / 100-4);

                
            }
            int mh, mw;
            mh = graph_p.Height;
            mw = graph_p.Width;
            // The frame is drawn only into the bitmap, not on the panel.
            gm.DrawLine(pen, 0, 0, 0, mh - 1);
            gm.DrawLine(pen, 0, mh - 1, mw - 1, mh - 1);
            gm.DrawLine(pen, mw - 1, mh - 1, mw - 1, 0);
            gm.DrawLine(pen, mw - 1, 0, 0, 0);
            gm.Dispose();
            gm1.Dispose();
            p.Dispose();
            pen.Dispose();
            pen1.Dispose();
            myfont.Dispose();
            mySolidBrush1.Dispose();
            String bmp_file;
            // to_excel later embeds this file, so an export only shows the drawing if a paint has
            // run since the project was loaded or created.
            bmp_file = Work_Dir + "\\yyy.bmp";
            Bt.Save(bmp_file);
            if (Bt != null)
            {
                Bt.Dispose();
            }
            

        }


        /// <summary>
        /// Writes lines to columns 1 to 4 and points to columns 6 and 7 from row 2 down; from_excel
        /// reads columns 4 and 7 back at the same rows.
        /// </summary>
        private unsafe void to_excel()

        {
            
            Ms_Excel.Application excelApp = null;
            Ms_Excel.Workbook excelBook = null;
            Ms_Excel._Worksheet excelSheet = null;
            String pmt;
            String sSaveFileName = null;
            int n;
            Ms_Excel.Worksheet wst1 = null;
            String bmp_file = null;
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            sSaveFileName = saveFileDialog1.FileName;
            


            excelApp = new Ms_Excel.Application();

            
            // An existing workbook is opened and its first sheet overwritten in place; otherwise a
            // new workbook is created.
            if (File.Exists(sSaveFileName))
            {

                excelBook = excelApp.Workbooks.Open(sSaveFileName, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
Type.Missing, Type.Missing);

            }
            else
            {
                excelBook = excelApp.Workbooks.Add(Type.Missing);
            }

            excelApp.Visible = false;

            excelSheet = (Ms_Excel.Worksheet)excelBook.Worksheets[1];
            ((Ms_Excel.Worksheet)excelApp.ActiveWorkbook.Sheets[1]).Select(Type.Missing);
            excelSheet.Name = "水准高差观测值和平差值";
            excelSheet.Cells[1, 1] = "路线编号";
            excelSheet.Cells[1, 2] = "路线长度（km）";
            excelSheet.Cells[1, 3] = "高差观测值（m）";
            excelSheet.Cells[1, 4] = "高差平差值（m）";
            n = szw_da->cs;
            for (int i = 0; i < n; i++)

            {
                String s;
                double d1;
                int pn, rn;
                pn = szw_da->lines[i].pn;
                rn = szw_da->lines[i].rn;
                s = " " + pn.ToString() + " -> " + rn.ToString();

                excelSheet.Cells[i + 2, 1] = s;
                d1 = Math.Round(szw_da->lines[i].l) / 1000;
                excelSheet.Cells[i + 2, 2] = d1.ToString();
                d1 = Math.Round(szw_da->lines[i].height * 1000) / 1000;
                excelSheet.Cells[i + 2, 3] = d1.ToString();
                d1 = Math.Round(szw_da->lines[i].corr * 1000) / 1000;
                excelSheet.Cells[i + 2, 4] = d1.ToString();

            }
            excelSheet.Cells[1, 6] = "测点编号";
            excelSheet.Cells[1, 7] = "待定点高程平差值";
            n = szw_da->dcs;
            for (int i = 0; i < n; i++)
            {
                double d1;
                // Unlike the grids this truncates rather than rounds, e.g. 45.6789 becomes 0.001 *
                // 45678 = 45.678.
                d1 = 0.001 * (int)(szw_da->dian[i].height_pc *1000);
               
                pmt = " " + i;
                if (szw_da->dian[i].height_g > 0)
                {
                    pmt = pmt + " -基准";
                }
                excelSheet.Cells[i + 2, 6] = pmt;
                excelSheet.Cells[i + 2, 7] = d1.ToString();

                // Reference points show their known height height_g instead of the adjusted value.
                if (szw_da->dian[i].height_g > 0)
                {
                    d1 = 0.001 * (int)(szw_da->dian[i].height_g *1000);
                    excelSheet.Cells[i + 2, 7] = d1.ToString();
                }

            }

            wst1 = ((Ms_Excel.Worksheet)excelBook.Worksheets[2]);
            ((Ms_Excel.Worksheet)excelApp.ActiveWorkbook.Sheets[2]).Select(Type.Missing);
            bmp_file = Work_Dir + "\\yyy.bmp";
            // The picture goes on the first sheet at position (500, 50), at half the panel's size.
            excelSheet.Shapes.AddPicture(bmp_file, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, 500, 50, graph_p.Width / 2, graph_p.Height / 2);
            excelBook.SaveAs(sSaveFileName,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
Ms_Excel.XlSaveAsAccessMode.xlExclusive, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Type.Missing);
            // SaveAs has already written the file, so the workbook is closed without saving again
            // before Excel quits.
            excelBook.Close(false, Type.Missing, Type.Missing);
            excelBook = null;
            excelApp.Quit();
            
        }
        /// <summary>
        /// Reads adjusted height differences from column 4 and adjusted point heights from column
        /// 7, row i + 2 for index i, matching to_excel's layout.
        /// </summary>
        private unsafe void from_excel()
        {
            Ms_Excel.Application excelApp = null;
            Ms_Excel.Workbook excelBook = null;
            Ms_Excel._Worksheet excelSheet = null;
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            excelApp = new Ms_Excel.Application();
            excelBook = excelApp.Workbooks.Open(openFileDialog1.FileName, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
Type.Missing, Type.Missing);
            excelApp.Visible = false;
            excelSheet = (Ms_Excel.Worksheet)excelBook.Worksheets[1];
            for (int i = 0; i < szw_da->cs; i++)
            {
                try
                {
                    szw_da->lines[i].corr = Convert.ToDouble(((Ms_Excel.Range)excelSheet.Cells[i + 2, 4]).Value2);
                }
                catch (FormatException)
                {
                }
            }
            for (int i = 0; i < szw_da->dcs; i++)
            {
                // Reference points are skipped so their known heights are never replaced.
                if (!(szw_da->dian[i].height_g > 0))
                {
                    try
                    {
                        szw_da->dian[i].height_pc = Convert.ToDouble(((Ms_Excel.Range)excelSheet.Cells[i + 2, 7]).Value2);
                    }
                    catch (FormatException)
                    {
                    }
                }
            }
            excelBook.Close(false, Type.Missing, Type.Missing);
            excelBook = null;
            excelApp.Quit();
            Proj_Saved = false;
        }
        /// <summary>
        /// Sums the UTF-16 code units of the date, student id and name strings up to the length
        /// wchar_util.wcslen reports; e.g. "AB" alone would give 65 + 66 = 131.
        /// </summary>
        private unsafe int keywords_checksum()
        {
            int wp = 0;
            for (int i = 0; i < wchar_util.wcslen(szw_da->dt); i++)
            {
                wp = wp + szw_da->dt[i] ;
            }
            for (int i = 0; i < wchar_util.wcslen(szw_da->xh); i++)
            {
                wp = wp + szw_da->xh[i] ;
            }
            for (int i = 0; i < wchar_util.wcslen(szw_da->nm); i++)
            {
                wp = wp + szw_da->nm[i] ;
            }
            
            return wp;
        }
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.work_p = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.selectszwToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ct_dgv = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.graph_p = new System.Windows.Forms.Panel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.sigmap_tb = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.sigma0_tb = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dt_dgv_cd = new System.Windows.Forms.DataGridView();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dt_dgv = new System.Windows.Forms.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.work_p.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ct_dgv)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dt_dgv_cd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dt_dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // work_p
            // 
            this.work_p.Controls.Add(this.button1);
            this.work_p.Controls.Add(this.richTextBox2);
            this.work_p.Controls.Add(this.richTextBox1);
            this.work_p.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.work_p.Location = new System.Drawing.Point(0, 387);
            this.work_p.Name = "work_p";
            this.work_p.Size = new System.Drawing.Size(704, 85);
            this.work_p.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.Location = new System.Drawing.Point(620, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(76, 67);
            this.button1.TabIndex = 2;
            this.button1.Text = "提交";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // richTextBox2
            // 
            this.richTextBox2.Location = new System.Drawing.Point(300, 6);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.Size = new System.Drawing.Size(310, 70);
            this.richTextBox2.TabIndex = 1;
            this.richTextBox2.Text = "";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(6, 6);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(288, 70);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectszwToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(704, 25);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // selectszwToolStripMenuItem
            // 
            this.selectszwToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.importToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.closeToolStripMenuItem});
            this.selectszwToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.selectszwToolStripMenuItem.MergeIndex = 1;
            this.selectszwToolStripMenuItem.Name = "selectszwToolStripMenuItem";
            this.selectszwToolStripMenuItem.Size = new System.Drawing.Size(104, 21);
            this.selectszwToolStripMenuItem.Text = "文件（水准网）";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.newToolStripMenuItem.Text = "新建";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openToolStripMenuItem.Text = "打开";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveToolStripMenuItem.Text = "保存";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.saveAsToolStripMenuItem.Text = "另存为";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.importToolStripMenuItem.Text = "导入";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportToolStripMenuItem.Text = "导出";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.closeToolStripMenuItem.Text = "关闭";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 25);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(704, 362);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ct_dgv);
            this.tabPage1.Controls.Add(this.graph_p);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(696, 336);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "水准观测值及网型";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ct_dgv
            // 
            this.ct_dgv.AllowUserToResizeColumns = false;
            this.ct_dgv.AllowUserToResizeRows = false;
            this.ct_dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ct_dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.ct_dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ct_dgv.Location = new System.Drawing.Point(412, 3);
            this.ct_dgv.Name = "ct_dgv";
            this.ct_dgv.RowHeadersVisible = false;
            this.ct_dgv.RowTemplate.Height = 23;
            this.ct_dgv.Size = new System.Drawing.Size(281, 330);
            this.ct_dgv.TabIndex = 1;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "编号";
            this.Column1.Name = "Column1";
            this.Column1.Width = 60;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "高差观测值(m)";
            this.Column2.Name = "Column2";
            this.Column2.Width = 110;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "路线长度(km)";
            this.Column3.Name = "Column3";
            this.Column3.Width = 110;
            // 
            // graph_p
            // 
            this.graph_p.Dock = System.Windows.Forms.DockStyle.Left;
            this.graph_p.Location = new System.Drawing.Point(3, 3);
            this.graph_p.Name = "graph_p";
            this.graph_p.Size = new System.Drawing.Size(409, 330);
            this.graph_p.TabIndex = 0;
            this.graph_p.Paint += new System.Windows.Forms.PaintEventHandler(this.graph_p_Paint);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.sigmap_tb);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.sigma0_tb);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.dt_dgv_cd);
            this.tabPage2.Controls.Add(this.dt_dgv);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(696, 336);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "平差及计算值";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // sigmap_tb
            // 
            this.sigmap_tb.Location = new System.Drawing.Point(563, 299);
            this.sigmap_tb.Name = "sigmap_tb";
            this.sigmap_tb.Size = new System.Drawing.Size(112, 21);
            this.sigmap_tb.TabIndex = 5;
            this.sigmap_tb.TextChanged += new System.EventHandler(this.sigmap_tb_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(561, 284);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "最弱点高程中误差(mm)";
            // 
            // sigma0_tb
            // 
            this.sigma0_tb.Location = new System.Drawing.Point(431, 299);
            this.sigma0_tb.Name = "sigma0_tb";
            this.sigma0_tb.Size = new System.Drawing.Size(113, 21);
            this.sigma0_tb.TabIndex = 3;
            this.sigma0_tb.TextChanged += new System.EventHandler(this.sigma0_tb_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(429, 284);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(125, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "每公里高差中误差(mm)";
            // 
            // dt_dgv_cd
            // 
            this.dt_dgv_cd.AllowUserToResizeColumns = false;
            this.dt_dgv_cd.AllowUserToResizeRows = false;
            this.dt_dgv_cd.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dt_dgv_cd.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8,
            this.Column9});
            this.dt_dgv_cd.Location = new System.Drawing.Point(429, 3);
            this.dt_dgv_cd.Name = "dt_dgv_cd";
            this.dt_dgv_cd.RowHeadersVisible = false;
            this.dt_dgv_cd.RowTemplate.Height = 23;
            this.dt_dgv_cd.Size = new System.Drawing.Size(262, 269);
            this.dt_dgv_cd.TabIndex = 1;
            this.dt_dgv_cd.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dt_dgv_cd_CellEndEdit);
            this.dt_dgv_cd.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dt_dgv_cd_CellEnter);
            // 
            // Column8
            // 
            this.Column8.HeaderText = "测点编号";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            this.Column8.Width = 80;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "高程平差值(m)";
            this.Column9.Name = "Column9";
            this.Column9.Width = 130;
            // 
            // dt_dgv
            // 
            this.dt_dgv.AllowUserToResizeColumns = false;
            this.dt_dgv.AllowUserToResizeRows = false;
            this.dt_dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dt_dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7});
            this.dt_dgv.Dock = System.Windows.Forms.DockStyle.Left;
            this.dt_dgv.Location = new System.Drawing.Point(3, 3);
            this.dt_dgv.Name = "dt_dgv";
            this.dt_dgv.RowHeadersVisible = false;
            this.dt_dgv.RowTemplate.Height = 23;
            this.dt_dgv.Size = new System.Drawing.Size(420, 330);
            this.dt_dgv.TabIndex = 0;
            this.dt_dgv.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dt_dgv_CellEndEdit);
            this.dt_dgv.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dt_dgv_CellEnter);
            // 
            // Column4
            // 
            this.Column4.HeaderText = "路线编号";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Width = 80;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "路线长度(km)";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Width = 110;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "高差观测值(m)";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Width = 110;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "高差平差值(m)";
            this.Column7.Name = "Column7";
            this.Column7.Width = 110;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // for_levels
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 472);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.work_p);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "for_levels";
            this.Text = "水准网项目";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.for_levels_FormClosed);
            this.work_p.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ct_dgv)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dt_dgv_cd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dt_dgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Tells the parent form that no project window is active any more.
        /// </summary>
        private void for_levels_FormClosed(object sender, FormClosedEventArgs e)
        {
            z_change_works(0);
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Proj_Saved)
            {
                System.Windows.Forms.MessageBox.Show("改写数据未存盘！");
                return;
            }
            Close();
        }

        /// <summary>
        /// Creates a new project: asks for file name, student id and name, confirms before reusing
        /// an existing .szw file, generates a random network, saves it at once and refreshes every
        /// view.
        /// </summary>
        private unsafe void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result;
            FileStream fs = null;
            DateTime t_time;
            
            

            new_program_diag.StartPosition = FormStartPosition.CenterParent;
            result = new_program_diag.ShowDialog();
            new_program_diag.lines_or_levels = 2;
            if (result != DialogResult.OK)
            {
                System.Windows.Forms.MessageBox.Show("未新建项目！");
                return;
            }
            if (File.Exists(new_program_diag.Program_File_Name + ".szw"))
            {
                result = new_pro_y_n.ShowDialog();
                if(result != DialogResult.OK)
                {
                    return;
                }
            }
            Program_File_Name = new_program_diag.Program_File_Name + ".szw";
            this.Text = "已选定水准网项目";

            string_to_wchar(new_program_diag.Student_Id, szw_da->xh);
            string_to_wchar(new_program_diag.Student_Name, szw_da->nm);

            t_time = System.DateTime.Now;
            string_to_wchar(t_time.ToString("yyyy/MM/dd hh:mm:ss"), szw_da->dt);
            // Type tag 2 is what openToolStripMenuItem_Click requires before it accepts a file.
            szw_da->istype = 2;
            fs = File.Create(Program_File_Name);
            fs.Close();

            generate_case_szw();
            Proj_Saved = to_file();

            graph_p.Refresh();
            disp_ct_tab();
            disp_dt_tab();
            disp_ts();

        }

        /// <summary>
        /// Builds a random case: 6 or more points placed around an ellipse, two reference points, a
        /// closed ring through neighbouring points plus 1 to 3 extra lines, and noisy observed
        /// height differences.
        /// </summary>
        private unsafe void generate_case_szw()
        {
            int i, j, a, b, n, cs;
            double t, r;
            bool ok;
            szw_dian* d = szw_da->dian;
            szw_line* ln = szw_da->lines;
            double dist(int p, int q)
            {
                return Math.Sqrt(Math.Pow(d[p].longitude - d[q].longitude, 2) + Math.Pow(d[p].latitude - d[q].latitude, 2));
            }
            szw_da->cht = (int)zz.uniform(1, 10000);
            n = (int)zz.uniform(6, szw_tj.max_dcs + 1);
            szw_da->dcs = n;
            // 各点依次落在绕网中心的扇区内，彼此相距不小于 4 km
            do
            {
                for (i = 0; i < n; i++)
                {
                    // Point i gets an angle inside its own 1/n sector, kept away from the sector
                    // edges, and a radius factor between 0.35 and 1, so points follow the ring
                    // order that the later loop connects.
                    t = 2 * Math.PI * (i + zz.uniform(0.2, 0.8)) / n;
                    r = zz.uniform(0.35, 1);
                    // With centre (18000, 14000) and semi-axes 17000 and 13000, longitudes stay
                    // within 1000 to 35000 and latitudes within 1000 to 27000, i.e. 30 to 370
                    // pixels across and 40 to 300 pixels down on the 409 by 330 panel.
                    d[i].longitude = 18000 + 17000 * r * Math.Cos(t);
                    d[i].latitude = 14000 + 13000 * r * Math.Sin(t);
                }
                ok = true;
                for (i = 0; i < n; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        // Any pair closer than 4000 clears ok, so the whole layout is redrawn
                        // until every pair is far enough apart.
                        ok = ok && dist(i, j) >= 4000;
                    }
                }
            } while (!ok);
            for (i = 0; i < n; i++)
            {
                d[i].height = zz.uniform(20, 80);
                d[i].height_g = 0;
                d[i].height_pc = 0;
            }
            // 两个基准点
            a = (int)zz.uniform(0, n);
            // The offset is at least 1, so b differs from a as long as the added term stays below
            // n - 1.
            b = (a + 1 + (int)zz.uniform(0, n - 1)) % n;
            d[a].height_g = d[a].height;
            d[b].height_g = d[b].height;
            // 相邻点连成闭合环，再加 1 至 3 条不重复的对角路线
            cs = n + (int)zz.uniform(1, 4);
            szw_da->cs = cs;
            for (i = 0; i < cs; i++)
            {
                if (i < n)
                {
                    a = i;
                    b = (i + 1) % n;
                }
                else
                {
                    do
                    {
                        a = (int)zz.uniform(0, n);
                        // An offset of 2 to n - 2 keeps an extra line from joining a point to
                        // itself or to a ring neighbour.
                        b = (a + 2 + (int)zz.uniform(0, n - 3)) % n;
                        // Stops at the first existing line that joins a and b in either direction;
                        // j < i afterwards means a duplicate, so another pair is drawn.
                        for (j = 0; j < i && !(ln[j].pn == a && ln[j].rn == b) && !(ln[j].pn == b && ln[j].rn == a); j++) ;
                    } while (j < i);
                }
                ln[i].pn = a;
                ln[i].rn = b;
                ln[i].l = dist(a, b);
                // Observed difference is the true difference plus noise with a scale of 2 mm per
                // square root of kilometre, e.g. a 9000 m line gives 0.002 * 3 = 0.006 m.
                ln[i].height = d[b].height - d[a].height + zz.normal(0, 0.002 * Math.Sqrt(ln[i].l / 1000));
                ln[i].corr = 0;
            }
            szw_da->s0 = 0;
            szw_da->sp = 0;
        }

        private void graph_p_Paint(object sender, PaintEventArgs e)
        {
            graph_paint(graph_p);
        }

        /// <summary>
        /// Loads a project file by copying its bytes straight over the record, then checks the
        /// size, checksum and type tag; any failure shows a message and closes the window.
        /// </summary>
        private unsafe void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int i;
            DialogResult ret = openFileDialog1.ShowDialog();
            if (ret != DialogResult.OK)
            {
                return;
            }

            Program_File_Name = openFileDialog1.FileName;

            FileStream fs = null;
            
            fs = new FileStream(Program_File_Name, System.IO.FileMode.Open,
                System.IO.FileAccess.Read, System.IO.FileShare.Read);
            long length;
            length = fs.Length;
            byte[] vdata = null;
            vdata = new byte[length];
            fs.Read(vdata,0, (int)length);
            fs.Close();
            

            // The file must be exactly one record long, as written by to_file.
            if(length != sizeof(szw_tj))
            {
                System.Windows.Forms.MessageBox.Show("文件格式错误，请正确选择文件！");
                Close();
                return;
            }
            
            sbyte*fp;
            fp = (sbyte*)szw_da;
            for (i = 0; i < (int)length; i++) {
                *(fp + i) = (sbyte)(vdata[i]);
            }
            if (szw_da->checksum != keywords_checksum())
            {

                System.Windows.Forms.MessageBox.Show("文件已被非法修改！");
                Close();
                return;
            }
            if (szw_da->istype != 2)
            {

                System.Windows.Forms.MessageBox.Show("文件格式错误，请正确选择文件！");
                Close();
                return;
            }
            
            graph_p.Refresh();
            disp_ct_tab();
            disp_dt_tab();
            disp_ts();
            Proj_Saved = true;


        }

        /// <summary>
        /// Asks for a file name only when none is set yet; otherwise saves over the current file.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Program_File_Name))
            {
                DialogResult result = saveFileDialog1.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Program_File_Name = saveFileDialog1.FileName;
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("存盘被取消！");
                    return;
                }

            }

            Proj_Saved = to_file();

        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {

            DialogResult result = saveFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                Program_File_Name = saveFileDialog1.FileName;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("存盘被取消！");
                return;
            }
            Proj_Saved = to_file();


        }

        /// <summary>
        /// Rows at or beyond the line count are the grid's extra new row; it is locked so no line
        /// without a record slot can be typed in.
        /// </summary>
        private unsafe void dt_dgv_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            int n;
            n = szw_da->cs;
            if (dt_dgv.CurrentCell.RowIndex >= n) {
                dt_dgv.Rows[n].ReadOnly = true;
                return;
            }

        }

        private unsafe void dt_dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int n;
            double d;
            n = dt_dgv.CurrentCell.RowIndex;
            // Column 3 is the only editable one; text that does not parse is replaced by the
            // stored value rounded to millimetres.
            if (!double.TryParse(Convert.ToString(dt_dgv.Rows[n].Cells[3].Value), out d))
            {
                dt_dgv.Rows[n].Cells[3].Value = (Math.Round(szw_da->lines[n].corr * 1000) / 1000).ToString();
                return;
            }
            szw_da->lines[n].corr = d;
            Proj_Saved = false;
        }

        private unsafe void dt_dgv_cd_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            int n;
            n = szw_da->dcs;
            if (dt_dgv_cd.CurrentCell.RowIndex >= n)
            {
                dt_dgv_cd.Rows[n].ReadOnly = true;
                return;
            }
        }

        /// <summary>
        /// Row n is point n; reference point cells are read-only, so only height_pc of other points
        /// changes here.
        /// </summary>
        private unsafe void dt_dgv_cd_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int n;
            double d;
            n = dt_dgv_cd.CurrentCell.RowIndex;
            if (!double.TryParse(Convert.ToString(dt_dgv_cd.Rows[n].Cells[1].Value), out d))
            {
                dt_dgv_cd.Rows[n].Cells[1].Value = (Math.Round(szw_da->dian[n].height_pc * 1000) / 1000).ToString();
                return;
            }
            szw_da->dian[n].height_pc = d;
            Proj_Saved = false;
        }

        /// <summary>
        /// Stores the typed value only when it parses and differs from the stored one, so partial
        /// or unchanged text neither alters the record nor marks it unsaved.
        /// </summary>
        private unsafe void sigma0_tb_TextChanged(object sender, EventArgs e)
        {
            double d;
            if (double.TryParse(sigma0_tb.Text, out d) && d != szw_da->s0)
            {
                szw_da->s0 = d;
                Proj_Saved = false;
            }
        }

        private unsafe void sigmap_tb_TextChanged(object sender, EventArgs e)
        {
            double d;
            if (double.TryParse(sigmap_tb.Text, out d) && d != szw_da->sp)
            {
                szw_da->sp = d;
                Proj_Saved = false;
            }
        }

        /// <summary>
        /// Redisplay is needed because from_excel changes the record but not the grids.
        /// </summary>
        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            from_excel();
            disp_dt_tab();
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            to_excel();
        }

        /// <summary>
        /// Only shows a message asking for the current project file to be submitted.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            richTextBox2.Clear();
            richTextBox2.Text = "请提交" + Program_File_Name;
        }
        #endregion
    }
}
