namespace parietal
{
    partial class FormSimManager
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridSimManager = new System.Windows.Forms.DataGridView();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonKill = new System.Windows.Forms.Button();
            this.buttonFetch = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonFreeMem = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSimManager)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridSimManager
            // 
            this.dataGridSimManager.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridSimManager.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridSimManager.Location = new System.Drawing.Point(12, 68);
            this.dataGridSimManager.Name = "dataGridSimManager";
            this.dataGridSimManager.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridSimManager.Size = new System.Drawing.Size(641, 193);
            this.dataGridSimManager.TabIndex = 0;
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonUpdate.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUpdate.Location = new System.Drawing.Point(416, 282);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 23);
            this.buttonUpdate.TabIndex = 1;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonKill
            // 
            this.buttonKill.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonKill.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonKill.Location = new System.Drawing.Point(497, 282);
            this.buttonKill.Name = "buttonKill";
            this.buttonKill.Size = new System.Drawing.Size(75, 23);
            this.buttonKill.TabIndex = 2;
            this.buttonKill.Text = "Try Kill";
            this.buttonKill.UseVisualStyleBackColor = true;
            this.buttonKill.Click += new System.EventHandler(this.buttonKill_Click);
            // 
            // buttonFetch
            // 
            this.buttonFetch.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.buttonFetch.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFetch.Location = new System.Drawing.Point(578, 282);
            this.buttonFetch.Name = "buttonFetch";
            this.buttonFetch.Size = new System.Drawing.Size(75, 23);
            this.buttonFetch.TabIndex = 0;
            this.buttonFetch.Text = "Fetch";
            this.buttonFetch.UseVisualStyleBackColor = true;
            this.buttonFetch.Click += new System.EventHandler(this.buttonFetch_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 15);
            this.label1.TabIndex = 3;
            this.label1.Text = "Simulation Manager";
            // 
            // buttonFreeMem
            // 
            this.buttonFreeMem.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonFreeMem.Location = new System.Drawing.Point(15, 282);
            this.buttonFreeMem.Name = "buttonFreeMem";
            this.buttonFreeMem.Size = new System.Drawing.Size(83, 23);
            this.buttonFreeMem.TabIndex = 4;
            this.buttonFreeMem.Text = "Free Mem";
            this.buttonFreeMem.UseVisualStyleBackColor = true;
            this.buttonFreeMem.Click += new System.EventHandler(this.buttonFreeMem_Click);
            // 
            // FormSimManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(665, 317);
            this.Controls.Add(this.buttonFreeMem);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonFetch);
            this.Controls.Add(this.buttonKill);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.dataGridSimManager);
            this.Name = "FormSimManager";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Parietal";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridSimManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dataGridSimManager;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonKill;
        private System.Windows.Forms.Button buttonFetch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonFreeMem;
    }
}
