/*
 * Main MDI window whose one menu item, 水准网, opens a for_levels child window, hands it this form
 * and the startup folder as working directory, calls z_change_works(2) on it and shows it.
 */
using System;
using System.Windows.Forms;
namespace pckcsj_student
{
    public partial class Form1 : Form
    {
        public int lines_or_levels = 0;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem levelsToolStripMenuItem;
        public Form1()
        {
            InitializeComponent();
        }

        private void levelsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The click does nothing while lines_or_levels is nonzero; the start test sees 2 with
            // a window open and 0 after it closes.
            if (lines_or_levels != 0)
            {
                return;
            }
            for_levels f = new for_levels();
            f.MdiParent = this;
            f.z_father_to_son(this);
            f.Work_Dir = Application.StartupPath;
            f.z_change_works(2);
            f.Show();
        }
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.levelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.levelsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1000, 25);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // levelsToolStripMenuItem
            // 
            this.levelsToolStripMenuItem.Name = "levelsToolStripMenuItem";
            this.levelsToolStripMenuItem.Size = new System.Drawing.Size(56, 21);
            this.levelsToolStripMenuItem.Text = "水准网";
            this.levelsToolStripMenuItem.Click += new System.EventHandler(this.levelsToolStripMenuItem_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 720);
            this.Controls.Add(this.menuStrip1);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "测量平差练习";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
