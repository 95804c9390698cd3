namespace LanvoTro
{
    partial class MainForm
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series("Series 0");
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openBufferMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveBufferMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openBinMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveBinMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendBinFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewResetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomXMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomYMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomXYMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.maxPointsOnAddMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flowLayoutPanel_Connection = new System.Windows.Forms.FlowLayoutPanel();
            this.label_Port = new System.Windows.Forms.Label();
            this.comboBox_Port = new System.Windows.Forms.ComboBox();
            this.label_BaudRate = new System.Windows.Forms.Label();
            this.numericUpDown_BaudRate = new System.Windows.Forms.NumericUpDown();
            this.label_DataBits = new System.Windows.Forms.Label();
            this.numericUpDown_DataBits = new System.Windows.Forms.NumericUpDown();
            this.label_Parity = new System.Windows.Forms.Label();
            this.comboBox_Parity = new System.Windows.Forms.ComboBox();
            this.label_StopBits = new System.Windows.Forms.Label();
            this.comboBox_StopBits = new System.Windows.Forms.ComboBox();
            this.checkBox_Rts = new System.Windows.Forms.CheckBox();
            this.checkBox_Dtr = new System.Windows.Forms.CheckBox();
            this.label_Host = new System.Windows.Forms.Label();
            this.textBox_Host = new System.Windows.Forms.TextBox();
            this.label_EthPort = new System.Windows.Forms.Label();
            this.numericUpDown_EthPort = new System.Windows.Forms.NumericUpDown();
            this.button_OpenClose = new System.Windows.Forms.Button();
            this.splitContainer_Main = new System.Windows.Forms.SplitContainer();
            this.splitContainer_Views = new System.Windows.Forms.SplitContainer();
            this.rtbText = new System.Windows.Forms.RichTextBox();
            this.rtbTextStatus = new System.Windows.Forms.RichTextBox();
            this.rtbHex = new System.Windows.Forms.RichTextBox();
            this.chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.rtbChartStatus = new System.Windows.Forms.RichTextBox();
            this.rtbCommands = new System.Windows.Forms.RichTextBox();
            this.menuStrip.SuspendLayout();
            this.flowLayoutPanel_Connection.SuspendLayout();
            this.splitContainer_Main.Panel1.SuspendLayout();
            this.splitContainer_Main.Panel2.SuspendLayout();
            this.splitContainer_Main.SuspendLayout();
            this.splitContainer_Views.Panel1.SuspendLayout();
            this.splitContainer_Views.Panel2.SuspendLayout();
            this.splitContainer_Views.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.editMenuItem,
            this.chartMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(984, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openBufferMenuItem,
            this.saveBufferMenuItem,
            this.openBinMenuItem,
            this.saveBinMenuItem,
            this.sendBinFileMenuItem,
            this.exitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Text = "&File";
            // 
            // openBufferMenuItem
            // 
            this.openBufferMenuItem.Name = "openBufferMenuItem";
            this.openBufferMenuItem.Text = "&Open buffer...";
            this.openBufferMenuItem.Click += new System.EventHandler(this.openBufferMenuItem_Click);
            // 
            // saveBufferMenuItem
            // 
            this.saveBufferMenuItem.Name = "saveBufferMenuItem";
            this.saveBufferMenuItem.Text = "&Save buffer...";
            this.saveBufferMenuItem.Click += new System.EventHandler(this.saveBufferMenuItem_Click);
            // 
            // openBinMenuItem
            // 
            this.openBinMenuItem.Name = "openBinMenuItem";
            this.openBinMenuItem.Text = "Open &BIN...";
            this.openBinMenuItem.Click += new System.EventHandler(this.openBinMenuItem_Click);
            // 
            // saveBinMenuItem
            // 
            this.saveBinMenuItem.Name = "saveBinMenuItem";
            this.saveBinMenuItem.Text = "Save B&IN...";
            this.saveBinMenuItem.Click += new System.EventHandler(this.saveBinMenuItem_Click);
            // 
            // sendBinFileMenuItem
            // 
            this.sendBinFileMenuItem.Name = "sendBinFileMenuItem";
            this.sendBinFileMenuItem.Text = "Send BIN &file...";
            this.sendBinFileMenuItem.Click += new System.EventHandler(this.sendBinFileMenuItem_Click);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // editMenuItem
            // 
            this.editMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearMenuItem,
            this.preferencesMenuItem});
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Text = "&Edit";
            // 
            // clearMenuItem
            // 
            this.clearMenuItem.Name = "clearMenuItem";
            this.clearMenuItem.Text = "&Clear";
            this.clearMenuItem.Click += new System.EventHandler(this.clearMenuItem_Click);
            // 
            // preferencesMenuItem
            // 
            this.preferencesMenuItem.Name = "preferencesMenuItem";
            this.preferencesMenuItem.Text = "&Preferences...";
            this.preferencesMenuItem.Click += new System.EventHandler(this.preferencesMenuItem_Click);
            // 
            // chartMenuItem
            // 
            this.chartMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewResetMenuItem,
            this.zoomXMenuItem,
            this.zoomYMenuItem,
            this.zoomXYMenuItem,
            this.maxPointsOnAddMenuItem});
            this.chartMenuItem.Name = "chartMenuItem";
            this.chartMenuItem.Text = "&Chart";
            // 
            // viewResetMenuItem
            // 
            this.viewResetMenuItem.Name = "viewResetMenuItem";
            this.viewResetMenuItem.Text = "&View reset";
            this.viewResetMenuItem.Click += new System.EventHandler(this.viewResetMenuItem_Click);
            // 
            // zoomXMenuItem
            // 
            this.zoomXMenuItem.Name = "zoomXMenuItem";
            this.zoomXMenuItem.Text = "Zoom &X";
            this.zoomXMenuItem.Click += new System.EventHandler(this.zoomXMenuItem_Click);
            // 
            // zoomYMenuItem
            // 
            this.zoomYMenuItem.Name = "zoomYMenuItem";
            this.zoomYMenuItem.Text = "Zoom &Y";
            this.zoomYMenuItem.Click += new System.EventHandler(this.zoomYMenuItem_Click);
            // 
            // zoomXYMenuItem
            // 
            this.zoomXYMenuItem.Name = "zoomXYMenuItem";
            this.zoomXYMenuItem.Text = "Zoom X&Y";
            this.zoomXYMenuItem.Click += new System.EventHandler(this.zoomXYMenuItem_Click);
            // 
            // maxPointsOnAddMenuItem
            // 
            this.maxPointsOnAddMenuItem.Name = "maxPointsOnAddMenuItem";
            this.maxPointsOnAddMenuItem.Text = "&Max points on add...";
            this.maxPointsOnAddMenuItem.Click += new System.EventHandler(this.maxPointsOnAddMenuItem_Click);
            // 
            // flowLayoutPanel_Connection
            // 
            this.flowLayoutPanel_Connection.Controls.Add(this.label_Port);
            this.flowLayoutPanel_Connection.Controls.Add(this.comboBox_Port);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_BaudRate);
            this.flowLayoutPanel_Connection.Controls.Add(this.numericUpDown_BaudRate);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_DataBits);
            this.flowLayoutPanel_Connection.Controls.Add(this.numericUpDown_DataBits);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_Parity);
            this.flowLayoutPanel_Connection.Controls.Add(this.comboBox_Parity);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_StopBits);
            this.flowLayoutPanel_Connection.Controls.Add(this.comboBox_StopBits);
            this.flowLayoutPanel_Connection.Controls.Add(this.checkBox_Rts);
            this.flowLayoutPanel_Connection.Controls.Add(this.checkBox_Dtr);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_Host);
            this.flowLayoutPanel_Connection.Controls.Add(this.textBox_Host);
            this.flowLayoutPanel_Connection.Controls.Add(this.label_EthPort);
            this.flowLayoutPanel_Connection.Controls.Add(this.numericUpDown_EthPort);
            this.flowLayoutPanel_Connection.Controls.Add(this.button_OpenClose);
            this.flowLayoutPanel_Connection.AutoSize = true;
            this.flowLayoutPanel_Connection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel_Connection.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel_Connection.Name = "flowLayoutPanel_Connection";
            this.flowLayoutPanel_Connection.Size = new System.Drawing.Size(984, 30);
            this.flowLayoutPanel_Connection.TabIndex = 1;
            // 
            // label_Port
            // 
            this.label_Port.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_Port.AutoSize = true;
            this.label_Port.Name = "label_Port";
            this.label_Port.Text = "Port";
            // 
            // comboBox_Port
            // 
            this.comboBox_Port.Name = "comboBox_Port";
            this.comboBox_Port.TabIndex = 0;
            this.comboBox_Port.Size = new System.Drawing.Size(110, 21);
            // 
            // label_BaudRate
            // 
            this.label_BaudRate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_BaudRate.AutoSize = true;
            this.label_BaudRate.Name = "label_BaudRate";
            this.label_BaudRate.Text = "Baud";
            // 
            // numericUpDown_BaudRate
            // 
            this.numericUpDown_BaudRate.Name = "numericUpDown_BaudRate";
            this.numericUpDown_BaudRate.TabIndex = 1;
            this.numericUpDown_BaudRate.Maximum = new decimal(new int[] { 4000000, 0, 0, 0 });
            this.numericUpDown_BaudRate.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_BaudRate.Size = new System.Drawing.Size(75, 20);
            // 
            // label_DataBits
            // 
            this.label_DataBits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_DataBits.AutoSize = true;
            this.label_DataBits.Name = "label_DataBits";
            this.label_DataBits.Text = "Data bits";
            // 
            // numericUpDown_DataBits
            // 
            this.numericUpDown_DataBits.Name = "numericUpDown_DataBits";
            this.numericUpDown_DataBits.TabIndex = 2;
            this.numericUpDown_DataBits.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.numericUpDown_DataBits.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_DataBits.Size = new System.Drawing.Size(40, 20);
            // 
            // label_Parity
            // 
            this.label_Parity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_Parity.AutoSize = true;
            this.label_Parity.Name = "label_Parity";
            this.label_Parity.Text = "Parity";
            // 
            // comboBox_Parity
            // 
            this.comboBox_Parity.Name = "comboBox_Parity";
            this.comboBox_Parity.TabIndex = 3;
            this.comboBox_Parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Parity.Size = new System.Drawing.Size(90, 21);
            // 
            // label_StopBits
            // 
            this.label_StopBits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_StopBits.AutoSize = true;
            this.label_StopBits.Name = "label_StopBits";
            this.label_StopBits.Text = "Stop bits";
            // 
            // comboBox_StopBits
            // 
            this.comboBox_StopBits.Name = "comboBox_StopBits";
            this.comboBox_StopBits.TabIndex = 4;
            this.comboBox_StopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StopBits.Size = new System.Drawing.Size(90, 21);
            // 
            // checkBox_Rts
            // 
            this.checkBox_Rts.Name = "checkBox_Rts";
            this.checkBox_Rts.TabIndex = 5;
            this.checkBox_Rts.AutoSize = true;
            this.checkBox_Rts.Text = "RTS";
            // 
            // checkBox_Dtr
            // 
            this.checkBox_Dtr.Name = "checkBox_Dtr";
            this.checkBox_Dtr.TabIndex = 6;
            this.checkBox_Dtr.AutoSize = true;
            this.checkBox_Dtr.Text = "DTR";
            // 
            // label_Host
            // 
            this.label_Host.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_Host.AutoSize = true;
            this.label_Host.Name = "label_Host";
            this.label_Host.Text = "Host";
            // 
            // textBox_Host
            // 
            this.textBox_Host.Name = "textBox_Host";
            this.textBox_Host.TabIndex = 7;
            this.textBox_Host.Size = new System.Drawing.Size(110, 20);
            // 
            // label_EthPort
            // 
            this.label_EthPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label_EthPort.AutoSize = true;
            this.label_EthPort.Name = "label_EthPort";
            this.label_EthPort.Text = "TCP port";
            // 
            // numericUpDown_EthPort
            // 
            this.numericUpDown_EthPort.Name = "numericUpDown_EthPort";
            this.numericUpDown_EthPort.TabIndex = 8;
            this.numericUpDown_EthPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDown_EthPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_EthPort.Size = new System.Drawing.Size(60, 20);
            // 
            // button_OpenClose
            // 
            this.button_OpenClose.Name = "button_OpenClose";
            this.button_OpenClose.TabIndex = 9;
            this.button_OpenClose.Text = "Open";
            this.button_OpenClose.Click += new System.EventHandler(this.button_OpenClose_Click);
            // 
            // splitContainer_Main
            // 
            this.splitContainer_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_Main.Name = "splitContainer_Main";
            this.splitContainer_Main.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer_Main.Panel1.Controls.Add(this.splitContainer_Views);
            this.splitContainer_Main.Panel2.Controls.Add(this.chart);
            this.splitContainer_Main.Panel2.Controls.Add(this.rtbChartStatus);
            this.splitContainer_Main.Size = new System.Drawing.Size(984, 547);
            this.splitContainer_Main.SplitterDistance = 300;
            this.splitContainer_Main.TabIndex = 2;
            // 
            // splitContainer_Views
            // 
            this.splitContainer_Views.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_Views.Name = "splitContainer_Views";
            this.splitContainer_Views.Panel1.Controls.Add(this.rtbText);
            this.splitContainer_Views.Panel1.Controls.Add(this.rtbTextStatus);
            this.splitContainer_Views.Panel2.Controls.Add(this.rtbHex);
            this.splitContainer_Views.Size = new System.Drawing.Size(984, 300);
            this.splitContainer_Views.SplitterDistance = 700;
            this.splitContainer_Views.TabIndex = 0;
            // 
            // rtbText
            // 
            this.rtbText.BackColor = System.Drawing.SystemColors.Window;
            this.rtbText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbText.HideSelection = false;
            this.rtbText.Name = "rtbText";
            this.rtbText.ReadOnly = true;
            this.rtbText.WordWrap = false;
            this.rtbText.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rtbText_MouseClick);
            // 
            // rtbTextStatus
            // 
            this.rtbTextStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rtbTextStatus.Name = "rtbTextStatus";
            this.rtbTextStatus.ReadOnly = true;
            this.rtbTextStatus.Size = new System.Drawing.Size(700, 22);
            this.rtbTextStatus.Text = " ";
            // 
            // rtbHex
            // 
            this.rtbHex.BackColor = System.Drawing.SystemColors.Window;
            this.rtbHex.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbHex.HideSelection = false;
            this.rtbHex.Name = "rtbHex";
            this.rtbHex.ReadOnly = true;
            this.rtbHex.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtbHex.WordWrap = false;
            this.rtbHex.MouseClick += new System.Windows.Forms.MouseEventHandler(this.rtbHex_MouseClick);
            this.rtbHex.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.rtbHex_MouseWheel);
            // 
            // chart
            // 
            this.chart.ChartAreas.Add(chartArea1);
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.Name = "chart";
            this.chart.Series.Add(series1);
            this.chart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart_MouseDown);
            this.chart.MouseEnter += new System.EventHandler(this.chart_MouseEnter);
            this.chart.MouseLeave += new System.EventHandler(this.chart_MouseLeave);
            this.chart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart_MouseMove);
            this.chart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
            this.chart.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.chart_MouseWheel);
            // 
            // rtbChartStatus
            // 
            this.rtbChartStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rtbChartStatus.Name = "rtbChartStatus";
            this.rtbChartStatus.ReadOnly = true;
            this.rtbChartStatus.Size = new System.Drawing.Size(984, 36);
            this.rtbChartStatus.Text = " ";
            // 
            // rtbCommands
            // 
            this.rtbCommands.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rtbCommands.Name = "rtbCommands";
            this.rtbCommands.Size = new System.Drawing.Size(984, 60);
            this.rtbCommands.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 661);
            this.Controls.Add(this.splitContainer_Main);
            this.Controls.Add(this.rtbCommands);
            this.Controls.Add(this.flowLayoutPanel_Connection);
            this.Controls.Add(this.menuStrip);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "LanvoTro";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.flowLayoutPanel_Connection.ResumeLayout(false);
            this.flowLayoutPanel_Connection.PerformLayout();
            this.splitContainer_Main.Panel1.ResumeLayout(false);
            this.splitContainer_Main.Panel2.ResumeLayout(false);
            this.splitContainer_Main.ResumeLayout(false);
            this.splitContainer_Views.Panel1.ResumeLayout(false);
            this.splitContainer_Views.Panel2.ResumeLayout(false);
            this.splitContainer_Views.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.MenuStrip menuStrip;
        internal System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem openBufferMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem saveBufferMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem openBinMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem saveBinMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem sendBinFileMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem editMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem clearMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem preferencesMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem chartMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem viewResetMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem zoomXMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem zoomYMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem zoomXYMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem maxPointsOnAddMenuItem;
        internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_Connection;
        internal System.Windows.Forms.Label label_Port;
        internal System.Windows.Forms.ComboBox comboBox_Port;
        internal System.Windows.Forms.Label label_BaudRate;
        internal System.Windows.Forms.NumericUpDown numericUpDown_BaudRate;
        internal System.Windows.Forms.Label label_DataBits;
        internal System.Windows.Forms.NumericUpDown numericUpDown_DataBits;
        internal System.Windows.Forms.Label label_Parity;
        internal System.Windows.Forms.ComboBox comboBox_Parity;
        internal System.Windows.Forms.Label label_StopBits;
        internal System.Windows.Forms.ComboBox comboBox_StopBits;
        internal System.Windows.Forms.CheckBox checkBox_Rts;
        internal System.Windows.Forms.CheckBox checkBox_Dtr;
        internal System.Windows.Forms.Label label_Host;
        internal System.Windows.Forms.TextBox textBox_Host;
        internal System.Windows.Forms.Label label_EthPort;
        internal System.Windows.Forms.NumericUpDown numericUpDown_EthPort;
        internal System.Windows.Forms.Button button_OpenClose;
        internal System.Windows.Forms.SplitContainer splitContainer_Main;
        internal System.Windows.Forms.SplitContainer splitContainer_Views;
        internal System.Windows.Forms.RichTextBox rtbText;
        internal System.Windows.Forms.RichTextBox rtbTextStatus;
        internal System.Windows.Forms.RichTextBox rtbHex;
        internal System.Windows.Forms.DataVisualization.Charting.Chart chart;
        internal System.Windows.Forms.RichTextBox rtbChartStatus;
        internal System.Windows.Forms.RichTextBox rtbCommands;
    }
}
