namespace UpdateData
{
    partial class FormUpdate
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpdate));
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.labelSchool = new System.Windows.Forms.Label();
            this.labelKyoka = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSchool = new System.Windows.Forms.TextBox();
            this.textBoxKyoka = new System.Windows.Forms.TextBox();
            this.textBoxKamoku = new System.Windows.Forms.TextBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(312, 270);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(77, 29);
            this.buttonUpdate.TabIndex = 0;
            this.buttonUpdate.Text = "更　新";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(395, 270);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(78, 29);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 307);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(485, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(12, 68);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(461, 196);
            this.listBox1.TabIndex = 3;
            // 
            // labelSchool
            // 
            this.labelSchool.AutoSize = true;
            this.labelSchool.Location = new System.Drawing.Point(18, 17);
            this.labelSchool.Name = "labelSchool";
            this.labelSchool.Size = new System.Drawing.Size(35, 12);
            this.labelSchool.TabIndex = 4;
            this.labelSchool.Text = "学校：";
            // 
            // labelKyoka
            // 
            this.labelKyoka.AutoSize = true;
            this.labelKyoka.Location = new System.Drawing.Point(213, 17);
            this.labelKyoka.Name = "labelKyoka";
            this.labelKyoka.Size = new System.Drawing.Size(35, 12);
            this.labelKyoka.TabIndex = 5;
            this.labelKyoka.Text = "教科：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "科目：";
            // 
            // textBoxSchool
            // 
            this.textBoxSchool.BackColor = System.Drawing.Color.Ivory;
            this.textBoxSchool.Location = new System.Drawing.Point(58, 14);
            this.textBoxSchool.Name = "textBoxSchool";
            this.textBoxSchool.ReadOnly = true;
            this.textBoxSchool.Size = new System.Drawing.Size(117, 19);
            this.textBoxSchool.TabIndex = 7;
            // 
            // textBoxKyoka
            // 
            this.textBoxKyoka.BackColor = System.Drawing.Color.Ivory;
            this.textBoxKyoka.Location = new System.Drawing.Point(254, 14);
            this.textBoxKyoka.Name = "textBoxKyoka";
            this.textBoxKyoka.ReadOnly = true;
            this.textBoxKyoka.Size = new System.Drawing.Size(182, 19);
            this.textBoxKyoka.TabIndex = 8;
            // 
            // textBoxKamoku
            // 
            this.textBoxKamoku.BackColor = System.Drawing.Color.Ivory;
            this.textBoxKamoku.Location = new System.Drawing.Point(59, 43);
            this.textBoxKamoku.Name = "textBoxKamoku";
            this.textBoxKamoku.ReadOnly = true;
            this.textBoxKamoku.Size = new System.Drawing.Size(376, 19);
            this.textBoxKamoku.TabIndex = 9;
            // 
            // FormUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(485, 329);
            this.Controls.Add(this.textBoxKamoku);
            this.Controls.Add(this.textBoxKyoka);
            this.Controls.Add(this.textBoxSchool);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelKyoka);
            this.Controls.Add(this.labelSchool);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonUpdate);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormUpdate";
            this.Text = "啓林館DBデータ更新";
            this.Load += new System.EventHandler(this.FormUpdate_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label labelSchool;
        private System.Windows.Forms.Label labelKyoka;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSchool;
        private System.Windows.Forms.TextBox textBoxKyoka;
        private System.Windows.Forms.TextBox textBoxKamoku;
    }
}
