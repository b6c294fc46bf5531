/*
 * Modal dialog that asks for a student number, a name and a project file name. On OK it copies the
 * three texts into the public fields and closes with DialogResult.OK; Cancel or Esc closes with
 * DialogResult.Cancel and leaves the fields unset. The fields therefore hold the entries only
 * after an OK close.
 */
using System;
using System.Windows.Forms;
namespace pckcsj_student
{
    public partial class new_program : Form
    {
        public String Student_Id;
        public String Student_Name;
        public String Program_File_Name;
        public int lines_or_levels;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox xh_tb;
        private System.Windows.Forms.TextBox nm_tb;
        private System.Windows.Forms.TextBox file_tb;
        private System.Windows.Forms.Button ok_bt;
        private System.Windows.Forms.Button cancel_bt;
        public new_program()
        {
            InitializeComponent();
        }

        private void ok_bt_Click(object sender, EventArgs e)
        {
            Student_Id = xh_tb.Text;
            Student_Name = nm_tb.Text;
            Program_File_Name = file_tb.Text;
            // Setting DialogResult on a modal form closes it; Enter also ends here because ok_bt
            // is the AcceptButton.
            DialogResult = DialogResult.OK;
        }
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Caps the number and name boxes at 31 characters, one fewer than the 32-char xh and nm
        /// fields of szw_tj.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.xh_tb = new System.Windows.Forms.TextBox();
            this.nm_tb = new System.Windows.Forms.TextBox();
            this.file_tb = new System.Windows.Forms.TextBox();
            this.ok_bt = new System.Windows.Forms.Button();
            this.cancel_bt = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "学号";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "姓名";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "项目文件名";
            // 
            // xh_tb
            // 
            this.xh_tb.Location = new System.Drawing.Point(90, 12);
            this.xh_tb.MaxLength = 31;
            this.xh_tb.Name = "xh_tb";
            this.xh_tb.Size = new System.Drawing.Size(250, 21);
            this.xh_tb.TabIndex = 1;
            // 
            // nm_tb
            // 
            this.nm_tb.Location = new System.Drawing.Point(90, 42);
            this.nm_tb.MaxLength = 31;
            this.nm_tb.Name = "nm_tb";
            this.nm_tb.Size = new System.Drawing.Size(250, 21);
            this.nm_tb.TabIndex = 3;
            // 
            // file_tb
            // 
            this.file_tb.Location = new System.Drawing.Point(90, 72);
            this.file_tb.Name = "file_tb";
            this.file_tb.Size = new System.Drawing.Size(250, 21);
            this.file_tb.TabIndex = 5;
            // 
            // ok_bt
            // 
            this.ok_bt.Location = new System.Drawing.Point(90, 108);
            this.ok_bt.Name = "ok_bt";
            this.ok_bt.Size = new System.Drawing.Size(75, 23);
            this.ok_bt.TabIndex = 6;
            this.ok_bt.Text = "确定";
            this.ok_bt.UseVisualStyleBackColor = true;
            this.ok_bt.Click += new System.EventHandler(this.ok_bt_Click);
            // 
            // cancel_bt
            // 
            this.cancel_bt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_bt.Location = new System.Drawing.Point(265, 108);
            this.cancel_bt.Name = "cancel_bt";
            this.cancel_bt.Size = new System.Drawing.Size(75, 23);
            this.cancel_bt.TabIndex = 7;
            this.cancel_bt.Text = "取消";
            this.cancel_bt.UseVisualStyleBackColor = true;
            // 
            // new_program
            // 
            this.AcceptButton = this.ok_bt;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel_bt;
            this.ClientSize = new System.Drawing.Size(360, 145);
            this.Controls.Add(this.cancel_bt);
            this.Controls.Add(this.ok_bt);
            this.Controls.Add(this.file_tb);
            this.Controls.Add(this.nm_tb);
            this.Controls.Add(this.xh_tb);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "new_program";
            this.Text = "新建项目";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
