namespace RgbaColorMixingDesktop
{
    partial class RgbaViewController
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RgbaViewController));
            this.searchButton = new System.Windows.Forms.Button();
            this.connectButton = new System.Windows.Forms.Button();
            this.listOfDevices = new System.Windows.Forms.ComboBox();
            this.userMessages = new System.Windows.Forms.TextBox();
            this.rgbaGraph = new System.Windows.Forms.PictureBox();
            this.brightnessBar = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.rgbaGraph)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.brightnessBar)).BeginInit();
            this.SuspendLayout();
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(12, 12);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(75, 23);
            this.searchButton.TabIndex = 0;
            this.searchButton.Text = "Search...";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(396, 12);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(75, 23);
            this.connectButton.TabIndex = 2;
            this.connectButton.Text = "Connect";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // listOfDevices
            // 
            this.listOfDevices.FormattingEnabled = true;
            this.listOfDevices.Location = new System.Drawing.Point(93, 14);
            this.listOfDevices.Name = "listOfDevices";
            this.listOfDevices.Size = new System.Drawing.Size(297, 21);
            this.listOfDevices.TabIndex = 1;
            this.listOfDevices.Text = "No devices found. Click Search...";
            this.listOfDevices.SelectedIndexChanged += new System.EventHandler(this.listOfDevices_SelectedIndexChanged);
            // 
            // userMessages
            // 
            this.userMessages.Location = new System.Drawing.Point(12, 41);
            this.userMessages.Multiline = true;
            this.userMessages.Name = "userMessages";
            this.userMessages.ReadOnly = true;
            this.userMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.userMessages.Size = new System.Drawing.Size(459, 87);
            this.userMessages.TabIndex = 3;
            // 
            // rgbaGraph
            // 
            this.rgbaGraph.Image = ((System.Drawing.Image)(resources.GetObject("rgbaGraph.Image")));
            this.rgbaGraph.Location = new System.Drawing.Point(12, 144);
            this.rgbaGraph.Name = "rgbaGraph";
            this.rgbaGraph.Size = new System.Drawing.Size(353, 391);
            this.rgbaGraph.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.rgbaGraph.TabIndex = 4;
            this.rgbaGraph.TabStop = false;
            this.rgbaGraph.Click += new System.EventHandler(this.rgbaGraph_Click);
            // 
            // brightnessBar
            // 
            this.brightnessBar.Location = new System.Drawing.Point(429, 144);
            this.brightnessBar.Maximum = 100;
            this.brightnessBar.Name = "brightnessBar";
            this.brightnessBar.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.brightnessBar.Size = new System.Drawing.Size(42, 391);
            this.brightnessBar.TabIndex = 5;
            this.brightnessBar.Value = 100;
            this.brightnessBar.Scroll += new System.EventHandler(this.brightnessBar_Scroll);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(398, 144);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "100";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(371, 335);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Brightness:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(410, 522);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(13, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "0";
            // 
            // RgbaViewController
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(483, 547);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.brightnessBar);
            this.Controls.Add(this.rgbaGraph);
            this.Controls.Add(this.userMessages);
            this.Controls.Add(this.listOfDevices);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.searchButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RgbaViewController";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RGBA Color Mixing";
            this.Load += new System.EventHandler(this.RgbaViewController_Load);
            ((System.ComponentModel.ISupportInitialize)(this.rgbaGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.brightnessBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.ComboBox listOfDevices;
        private System.Windows.Forms.TextBox userMessages;
        private System.Windows.Forms.PictureBox rgbaGraph;
        private System.Windows.Forms.TrackBar brightnessBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
