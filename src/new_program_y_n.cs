/*
 * Yes/no dialog asking whether to overwrite an existing project file: 是 or Enter closes it with
 * OK, 否 or Esc with Cancel, and it opens centred on its parent.
 */
using System.Windows.Forms;
namespace pckcsj_student
{
    public partial class new_program_y_n : Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button yes_bt;
        private System.Windows.Forms.Button no_bt;
        public new_program_y_n()
        {
            InitializeComponent();
        }
        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.yes_bt = new System.Windows.Forms.Button();
            this.no_bt = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "项目文件已存在，是否覆盖？";
            // 
            // yes_bt
            // 
            this.yes_bt.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.yes_bt.Location = new System.Drawing.Point(30, 55);
            this.yes_bt.Name = "yes_bt";
            this.yes_bt.Size = new System.Drawing.Size(75, 23);
            this.yes_bt.TabIndex = 1;
            this.yes_bt.Text = "是";
            this.yes_bt.UseVisualStyleBackColor = true;
            // 
            // no_bt
            // 
            this.no_bt.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.no_bt.Location = new System.Drawing.Point(140, 55);
            this.no_bt.Name = "no_bt";
            this.no_bt.Size = new System.Drawing.Size(75, 23);
            this.no_bt.TabIndex = 2;
            this.no_bt.Text = "否";
            this.no_bt.UseVisualStyleBackColor = true;
            // 
            // new_program_y_n
            // 
            this.AcceptButton = this.yes_bt;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.no_bt;
            this.ClientSize = new System.Drawing.Size(245, 95);
            this.Controls.Add(this.no_bt);
            this.Controls.Add(this.yes_bt);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "new_program_y_n";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新建项目";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
