namespace LanvoTro
{
    partial class PreferencesDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesDialog));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.cbText_scrollOnTextAdd = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbChart_resetVertZoom = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_AntiAlising = new System.Windows.Forms.ComboBox();
            this.tbMaxPointsOnAdd = new System.Windows.Forms.TextBox();
            this.tpMacros = new System.Windows.Forms.TabPage();
            this.label_lineHexShortcutModifier = new System.Windows.Forms.Label();
            this.cbAlt_lineShortcutHex = new System.Windows.Forms.CheckBox();
            this.cbShift_lineShortcutHex = new System.Windows.Forms.CheckBox();
            this.cbCtrl_lineShortcutHex = new System.Windows.Forms.CheckBox();
            this.cbMacros_parseHex = new System.Windows.Forms.CheckBox();
            this.btn_saveMacroText = new System.Windows.Forms.Button();
            this.rtbMacroText = new System.Windows.Forms.RichTextBox();
            this.label_macroText = new System.Windows.Forms.Label();
            this.label_macroKey = new System.Windows.Forms.Label();
            this.comboBox_Macro = new System.Windows.Forms.ComboBox();
            this.label_macroModifier = new System.Windows.Forms.Label();
            this.label_lineShortcutModifier = new System.Windows.Forms.Label();
            this.cbAlt_macro = new System.Windows.Forms.CheckBox();
            this.cbShift_macro = new System.Windows.Forms.CheckBox();
            this.cbCtrl_macro = new System.Windows.Forms.CheckBox();
            this.cbAlt_lineShortcut = new System.Windows.Forms.CheckBox();
            this.cbShift_lineShortcut = new System.Windows.Forms.CheckBox();
            this.cbCtrl_lineShortcut = new System.Windows.Forms.CheckBox();
            this.tpFonts = new System.Windows.Forms.TabPage();
            this.btnFont_text = new System.Windows.Forms.Button();
            this.btnFont_commands = new System.Windows.Forms.Button();
            this.btnFont_hex = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.btn_OK = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.gbChart = new System.Windows.Forms.GroupBox();
            this.gbOther = new System.Windows.Forms.GroupBox();
            this.tbSendBin_packetSize = new System.Windows.Forms.TextBox();
            this.tbSendBin_delay_ms = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpMacros.SuspendLayout();
            this.tpFonts.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.gbChart.SuspendLayout();
            this.gbOther.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.tpGeneral);
            this.tabControl.Controls.Add(this.tpMacros);
            this.tabControl.Controls.Add(this.tpFonts);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.HotTrack = true;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            this.tabControl.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(407, 353);
            this.tabControl.TabIndex = 0;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbOther);
            this.tpGeneral.Controls.Add(this.gbChart);
            this.tpGeneral.Location = new System.Drawing.Point(4, 25);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(399, 324);
            this.tpGeneral.TabIndex = 1;
            this.tpGeneral.Text = "General";
            this.tpGeneral.ToolTipText = "Chart preferences";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // cbText_scrollOnTextAdd
            // 
            this.cbText_scrollOnTextAdd.AutoSize = true;
            this.cbText_scrollOnTextAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbText_scrollOnTextAdd.Location = new System.Drawing.Point(117, 16);
            this.cbText_scrollOnTextAdd.Name = "cbText_scrollOnTextAdd";
            this.cbText_scrollOnTextAdd.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbText_scrollOnTextAdd.Size = new System.Drawing.Size(13, 12);
            this.cbText_scrollOnTextAdd.TabIndex = 18;
            this.cbText_scrollOnTextAdd.UseVisualStyleBackColor = true;
            this.cbText_scrollOnTextAdd.CheckedChanged += new System.EventHandler(this.cbText_scrollOnTextAdd_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(105, 39);
            this.label5.TabIndex = 17;
            this.label5.Text = "OutputText: scroll to \r\nbottom when text is \r\nadded";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 121);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 13);
            this.label4.TabIndex = 16;
            // 
            // cbChart_resetVertZoom
            // 
            this.cbChart_resetVertZoom.AutoSize = true;
            this.cbChart_resetVertZoom.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbChart_resetVertZoom.Location = new System.Drawing.Point(118, 83);
            this.cbChart_resetVertZoom.Name = "cbChart_resetVertZoom";
            this.cbChart_resetVertZoom.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbChart_resetVertZoom.Size = new System.Drawing.Size(13, 12);
            this.cbChart_resetVertZoom.TabIndex = 15;
            this.cbChart_resetVertZoom.UseVisualStyleBackColor = true;
            this.cbChart_resetVertZoom.CheckedChanged += new System.EventHandler(this.cbChart_resetVertZoom_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(103, 26);
            this.label3.TabIndex = 14;
            this.label3.Text = "Reset Vertical Zoom\r\nwhen receiving data";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.label2.Location = new System.Drawing.Point(6, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 26);
            this.label2.TabIndex = 8;
            this.label2.Text = "Max X range\r\nwhen adding data";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Chart AntiAliasing";
            // 
            // comboBox_AntiAlising
            // 
            this.comboBox_AntiAlising.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_AntiAlising.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBox_AntiAlising.FormattingEnabled = true;
            this.comboBox_AntiAlising.Location = new System.Drawing.Point(118, 13);
            this.comboBox_AntiAlising.Name = "comboBox_AntiAlising";
            this.comboBox_AntiAlising.Size = new System.Drawing.Size(100, 21);
            this.comboBox_AntiAlising.TabIndex = 6;
            this.comboBox_AntiAlising.SelectionChangeCommitted += new System.EventHandler(this.cbAntiAlising_SelectionChangeCommitted);
            // 
            // tbMaxPointsOnAdd
            // 
            this.tbMaxPointsOnAdd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbMaxPointsOnAdd.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbMaxPointsOnAdd.Location = new System.Drawing.Point(118, 52);
            this.tbMaxPointsOnAdd.Name = "tbMaxPointsOnAdd";
            this.tbMaxPointsOnAdd.Size = new System.Drawing.Size(100, 20);
            this.tbMaxPointsOnAdd.TabIndex = 1;
            this.tbMaxPointsOnAdd.TextChanged += new System.EventHandler(this.tbMaxPointsOnAdd_TextChanged);
            // 
            // tpMacros
            // 
            this.tpMacros.Controls.Add(this.label_lineHexShortcutModifier);
            this.tpMacros.Controls.Add(this.cbAlt_lineShortcutHex);
            this.tpMacros.Controls.Add(this.cbShift_lineShortcutHex);
            this.tpMacros.Controls.Add(this.cbCtrl_lineShortcutHex);
            this.tpMacros.Controls.Add(this.cbMacros_parseHex);
            this.tpMacros.Controls.Add(this.btn_saveMacroText);
            this.tpMacros.Controls.Add(this.rtbMacroText);
            this.tpMacros.Controls.Add(this.label_macroText);
            this.tpMacros.Controls.Add(this.label_macroKey);
            this.tpMacros.Controls.Add(this.comboBox_Macro);
            this.tpMacros.Controls.Add(this.label_macroModifier);
            this.tpMacros.Controls.Add(this.label_lineShortcutModifier);
            this.tpMacros.Controls.Add(this.cbAlt_macro);
            this.tpMacros.Controls.Add(this.cbShift_macro);
            this.tpMacros.Controls.Add(this.cbCtrl_macro);
            this.tpMacros.Controls.Add(this.cbAlt_lineShortcut);
            this.tpMacros.Controls.Add(this.cbShift_lineShortcut);
            this.tpMacros.Controls.Add(this.cbCtrl_lineShortcut);
            this.tpMacros.Location = new System.Drawing.Point(4, 25);
            this.tpMacros.Name = "tpMacros";
            this.tpMacros.Padding = new System.Windows.Forms.Padding(3);
            this.tpMacros.Size = new System.Drawing.Size(399, 324);
            this.tpMacros.TabIndex = 3;
            this.tpMacros.Text = "Macros";
            this.tpMacros.UseVisualStyleBackColor = true;
            // 
            // label_lineHexShortcutModifier
            // 
            this.label_lineHexShortcutModifier.AutoSize = true;
            this.label_lineHexShortcutModifier.Location = new System.Drawing.Point(9, 29);
            this.label_lineHexShortcutModifier.Name = "label_lineHexShortcutModifier";
            this.label_lineHexShortcutModifier.Size = new System.Drawing.Size(129, 13);
            this.label_lineHexShortcutModifier.TabIndex = 17;
            this.label_lineHexShortcutModifier.Text = "Line Hex shortcut modifier";
            // 
            // cbAlt_lineShortcutHex
            // 
            this.cbAlt_lineShortcutHex.AutoSize = true;
            this.cbAlt_lineShortcutHex.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbAlt_lineShortcutHex.Location = new System.Drawing.Point(185, 27);
            this.cbAlt_lineShortcutHex.Name = "cbAlt_lineShortcutHex";
            this.cbAlt_lineShortcutHex.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbAlt_lineShortcutHex.Size = new System.Drawing.Size(36, 17);
            this.cbAlt_lineShortcutHex.TabIndex = 16;
            this.cbAlt_lineShortcutHex.Text = "Alt";
            this.cbAlt_lineShortcutHex.UseVisualStyleBackColor = true;
            this.cbAlt_lineShortcutHex.CheckedChanged += new System.EventHandler(this.checkBoxLineHex_CheckedChanged);
            // 
            // cbShift_lineShortcutHex
            // 
            this.cbShift_lineShortcutHex.AutoSize = true;
            this.cbShift_lineShortcutHex.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbShift_lineShortcutHex.Location = new System.Drawing.Point(227, 27);
            this.cbShift_lineShortcutHex.Name = "cbShift_lineShortcutHex";
            this.cbShift_lineShortcutHex.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbShift_lineShortcutHex.Size = new System.Drawing.Size(45, 17);
            this.cbShift_lineShortcutHex.TabIndex = 15;
            this.cbShift_lineShortcutHex.Text = "Shift";
            this.cbShift_lineShortcutHex.UseVisualStyleBackColor = true;
            this.cbShift_lineShortcutHex.CheckedChanged += new System.EventHandler(this.checkBoxLineHex_CheckedChanged);
            // 
            // cbCtrl_lineShortcutHex
            // 
            this.cbCtrl_lineShortcutHex.AutoSize = true;
            this.cbCtrl_lineShortcutHex.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbCtrl_lineShortcutHex.Location = new System.Drawing.Point(140, 27);
            this.cbCtrl_lineShortcutHex.Name = "cbCtrl_lineShortcutHex";
            this.cbCtrl_lineShortcutHex.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbCtrl_lineShortcutHex.Size = new System.Drawing.Size(39, 17);
            this.cbCtrl_lineShortcutHex.TabIndex = 14;
            this.cbCtrl_lineShortcutHex.Text = "Ctrl";
            this.cbCtrl_lineShortcutHex.UseVisualStyleBackColor = true;
            this.cbCtrl_lineShortcutHex.CheckedChanged += new System.EventHandler(this.checkBoxLineHex_CheckedChanged);
            // 
            // cbMacros_parseHex
            // 
            this.cbMacros_parseHex.AutoSize = true;
            this.cbMacros_parseHex.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbMacros_parseHex.Location = new System.Drawing.Point(140, 108);
            this.cbMacros_parseHex.Name = "cbMacros_parseHex";
            this.cbMacros_parseHex.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbMacros_parseHex.Size = new System.Drawing.Size(73, 17);
            this.cbMacros_parseHex.TabIndex = 13;
            this.cbMacros_parseHex.Text = "Parse Hex";
            this.cbMacros_parseHex.UseVisualStyleBackColor = true;
            // 
            // btn_saveMacroText
            // 
            this.btn_saveMacroText.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_saveMacroText.Location = new System.Drawing.Point(152, 293);
            this.btn_saveMacroText.Name = "btn_saveMacroText";
            this.btn_saveMacroText.Size = new System.Drawing.Size(95, 23);
            this.btn_saveMacroText.TabIndex = 12;
            this.btn_saveMacroText.Text = "Save macro text";
            this.btn_saveMacroText.UseVisualStyleBackColor = true;
            this.btn_saveMacroText.Click += new System.EventHandler(this.btn_applyMacroText_Click);
            // 
            // rtbMacroText
            // 
            this.rtbMacroText.Location = new System.Drawing.Point(12, 131);
            this.rtbMacroText.Name = "rtbMacroText";
            this.rtbMacroText.Size = new System.Drawing.Size(374, 156);
            this.rtbMacroText.TabIndex = 11;
            this.rtbMacroText.Text = "";
            // 
            // label_macroText
            // 
            this.label_macroText.AutoSize = true;
            this.label_macroText.Location = new System.Drawing.Point(9, 110);
            this.label_macroText.Name = "label_macroText";
            this.label_macroText.Size = new System.Drawing.Size(60, 13);
            this.label_macroText.TabIndex = 10;
            this.label_macroText.Text = "Macro text:";
            // 
            // label_macroKey
            // 
            this.label_macroKey.AutoSize = true;
            this.label_macroKey.Location = new System.Drawing.Point(9, 84);
            this.label_macroKey.Name = "label_macroKey";
            this.label_macroKey.Size = new System.Drawing.Size(57, 13);
            this.label_macroKey.TabIndex = 9;
            this.label_macroKey.Text = "Macro key";
            // 
            // comboBox_Macro
            // 
            this.comboBox_Macro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Macro.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBox_Macro.FormattingEnabled = true;
            this.comboBox_Macro.Location = new System.Drawing.Point(140, 76);
            this.comboBox_Macro.Name = "comboBox_Macro";
            this.comboBox_Macro.Size = new System.Drawing.Size(121, 21);
            this.comboBox_Macro.TabIndex = 8;
            this.comboBox_Macro.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Macro_SelectionChangeCommitted);
            // 
            // label_macroModifier
            // 
            this.label_macroModifier.AutoSize = true;
            this.label_macroModifier.Location = new System.Drawing.Point(9, 52);
            this.label_macroModifier.Name = "label_macroModifier";
            this.label_macroModifier.Size = new System.Drawing.Size(76, 13);
            this.label_macroModifier.TabIndex = 7;
            this.label_macroModifier.Text = "Macro modifier";
            // 
            // label_lineShortcutModifier
            // 
            this.label_lineShortcutModifier.AutoSize = true;
            this.label_lineShortcutModifier.Location = new System.Drawing.Point(9, 6);
            this.label_lineShortcutModifier.Name = "label_lineShortcutModifier";
            this.label_lineShortcutModifier.Size = new System.Drawing.Size(107, 13);
            this.label_lineShortcutModifier.TabIndex = 6;
            this.label_lineShortcutModifier.Text = "Line shortcut modifier";
            // 
            // cbAlt_macro
            // 
            this.cbAlt_macro.AutoSize = true;
            this.cbAlt_macro.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbAlt_macro.Location = new System.Drawing.Point(185, 50);
            this.cbAlt_macro.Name = "cbAlt_macro";
            this.cbAlt_macro.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbAlt_macro.Size = new System.Drawing.Size(36, 17);
            this.cbAlt_macro.TabIndex = 5;
            this.cbAlt_macro.Text = "Alt";
            this.cbAlt_macro.UseVisualStyleBackColor = true;
            this.cbAlt_macro.CheckedChanged += new System.EventHandler(this.checkBoxMacro_CheckedChanged);
            // 
            // cbShift_macro
            // 
            this.cbShift_macro.AutoSize = true;
            this.cbShift_macro.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbShift_macro.Location = new System.Drawing.Point(227, 50);
            this.cbShift_macro.Name = "cbShift_macro";
            this.cbShift_macro.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbShift_macro.Size = new System.Drawing.Size(45, 17);
            this.cbShift_macro.TabIndex = 4;
            this.cbShift_macro.Text = "Shift";
            this.cbShift_macro.UseVisualStyleBackColor = true;
            this.cbShift_macro.CheckedChanged += new System.EventHandler(this.checkBoxMacro_CheckedChanged);
            // 
            // cbCtrl_macro
            // 
            this.cbCtrl_macro.AutoSize = true;
            this.cbCtrl_macro.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbCtrl_macro.Location = new System.Drawing.Point(140, 50);
            this.cbCtrl_macro.Name = "cbCtrl_macro";
            this.cbCtrl_macro.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbCtrl_macro.Size = new System.Drawing.Size(39, 17);
            this.cbCtrl_macro.TabIndex = 3;
            this.cbCtrl_macro.Text = "Ctrl";
            this.cbCtrl_macro.UseVisualStyleBackColor = true;
            this.cbCtrl_macro.CheckedChanged += new System.EventHandler(this.checkBoxMacro_CheckedChanged);
            // 
            // cbAlt_lineShortcut
            // 
            this.cbAlt_lineShortcut.AutoSize = true;
            this.cbAlt_lineShortcut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbAlt_lineShortcut.Location = new System.Drawing.Point(185, 4);
            this.cbAlt_lineShortcut.Name = "cbAlt_lineShortcut";
            this.cbAlt_lineShortcut.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbAlt_lineShortcut.Size = new System.Drawing.Size(36, 17);
            this.cbAlt_lineShortcut.TabIndex = 2;
            this.cbAlt_lineShortcut.Text = "Alt";
            this.cbAlt_lineShortcut.UseVisualStyleBackColor = true;
            this.cbAlt_lineShortcut.CheckedChanged += new System.EventHandler(this.checkBoxLine_CheckedChanged);
            // 
            // cbShift_lineShortcut
            // 
            this.cbShift_lineShortcut.AutoSize = true;
            this.cbShift_lineShortcut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbShift_lineShortcut.Location = new System.Drawing.Point(227, 4);
            this.cbShift_lineShortcut.Name = "cbShift_lineShortcut";
            this.cbShift_lineShortcut.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbShift_lineShortcut.Size = new System.Drawing.Size(45, 17);
            this.cbShift_lineShortcut.TabIndex = 1;
            this.cbShift_lineShortcut.Text = "Shift";
            this.cbShift_lineShortcut.UseVisualStyleBackColor = true;
            this.cbShift_lineShortcut.CheckedChanged += new System.EventHandler(this.checkBoxLine_CheckedChanged);
            // 
            // cbCtrl_lineShortcut
            // 
            this.cbCtrl_lineShortcut.AutoSize = true;
            this.cbCtrl_lineShortcut.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbCtrl_lineShortcut.Location = new System.Drawing.Point(140, 4);
            this.cbCtrl_lineShortcut.Name = "cbCtrl_lineShortcut";
            this.cbCtrl_lineShortcut.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbCtrl_lineShortcut.Size = new System.Drawing.Size(39, 17);
            this.cbCtrl_lineShortcut.TabIndex = 0;
            this.cbCtrl_lineShortcut.Text = "Ctrl";
            this.cbCtrl_lineShortcut.UseVisualStyleBackColor = true;
            this.cbCtrl_lineShortcut.CheckedChanged += new System.EventHandler(this.checkBoxLine_CheckedChanged);
            // 
            // tpFonts
            // 
            this.tpFonts.BackColor = System.Drawing.SystemColors.Control;
            this.tpFonts.Controls.Add(this.btnFont_text);
            this.tpFonts.Controls.Add(this.btnFont_commands);
            this.tpFonts.Controls.Add(this.btnFont_hex);
            this.tpFonts.Location = new System.Drawing.Point(4, 25);
            this.tpFonts.Name = "tpFonts";
            this.tpFonts.Size = new System.Drawing.Size(399, 324);
            this.tpFonts.TabIndex = 2;
            this.tpFonts.Text = "Fonts";
            this.tpFonts.ToolTipText = "Text & Hex preferences";
            // 
            // btnFont_text
            // 
            this.btnFont_text.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFont_text.Location = new System.Drawing.Point(130, 136);
            this.btnFont_text.Name = "btnFont_text";
            this.btnFont_text.Size = new System.Drawing.Size(65, 23);
            this.btnFont_text.TabIndex = 4;
            this.btnFont_text.Text = "Text Font";
            this.btnFont_text.UseVisualStyleBackColor = true;
            this.btnFont_text.Click += new System.EventHandler(this.btnFont_text_Click);
            // 
            // btnFont_commands
            // 
            this.btnFont_commands.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFont_commands.Location = new System.Drawing.Point(130, 165);
            this.btnFont_commands.Name = "btnFont_commands";
            this.btnFont_commands.Size = new System.Drawing.Size(138, 23);
            this.btnFont_commands.TabIndex = 3;
            this.btnFont_commands.Text = "Commands Font";
            this.btnFont_commands.UseVisualStyleBackColor = true;
            this.btnFont_commands.Click += new System.EventHandler(this.btnFont_commands_Click);
            // 
            // btnFont_hex
            // 
            this.btnFont_hex.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFont_hex.Location = new System.Drawing.Point(201, 136);
            this.btnFont_hex.Name = "btnFont_hex";
            this.btnFont_hex.Size = new System.Drawing.Size(67, 23);
            this.btnFont_hex.TabIndex = 2;
            this.btnFont_hex.Text = "Hex Font";
            this.btnFont_hex.UseVisualStyleBackColor = true;
            this.btnFont_hex.Click += new System.EventHandler(this.btnFont_hex_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btn_cancel);
            this.panelButtons.Controls.Add(this.btn_OK);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 353);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(407, 37);
            this.panelButtons.TabIndex = 9;
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_cancel.Location = new System.Drawing.Point(214, 7);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_cancel.TabIndex = 1;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // btn_OK
            // 
            this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_OK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btn_OK.Location = new System.Drawing.Point(117, 7);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 0;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // gbChart
            // 
            this.gbChart.Controls.Add(this.label1);
            this.gbChart.Controls.Add(this.tbMaxPointsOnAdd);
            this.gbChart.Controls.Add(this.comboBox_AntiAlising);
            this.gbChart.Controls.Add(this.label4);
            this.gbChart.Controls.Add(this.label2);
            this.gbChart.Controls.Add(this.cbChart_resetVertZoom);
            this.gbChart.Controls.Add(this.label3);
            this.gbChart.Location = new System.Drawing.Point(6, 6);
            this.gbChart.Name = "gbChart";
            this.gbChart.Size = new System.Drawing.Size(387, 115);
            this.gbChart.TabIndex = 19;
            this.gbChart.TabStop = false;
            this.gbChart.Text = "Chart";
            // 
            // gbOther
            // 
            this.gbOther.Controls.Add(this.label7);
            this.gbOther.Controls.Add(this.label6);
            this.gbOther.Controls.Add(this.tbSendBin_delay_ms);
            this.gbOther.Controls.Add(this.tbSendBin_packetSize);
            this.gbOther.Controls.Add(this.label5);
            this.gbOther.Controls.Add(this.cbText_scrollOnTextAdd);
            this.gbOther.Location = new System.Drawing.Point(7, 127);
            this.gbOther.Name = "gbOther";
            this.gbOther.Size = new System.Drawing.Size(384, 191);
            this.gbOther.TabIndex = 20;
            this.gbOther.TabStop = false;
            this.gbOther.Text = "Other";
            // 
            // tbSendBin_packetSize
            // 
            this.tbSendBin_packetSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSendBin_packetSize.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbSendBin_packetSize.Location = new System.Drawing.Point(87, 65);
            this.tbSendBin_packetSize.Name = "tbSendBin_packetSize";
            this.tbSendBin_packetSize.Size = new System.Drawing.Size(100, 20);
            this.tbSendBin_packetSize.TabIndex = 19;
            this.tbSendBin_packetSize.TextChanged += new System.EventHandler(this.tbSendBin_packetSize_TextChanged);
            // 
            // tbSendBin_delay_ms
            // 
            this.tbSendBin_delay_ms.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSendBin_delay_ms.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbSendBin_delay_ms.Location = new System.Drawing.Point(86, 106);
            this.tbSendBin_delay_ms.Name = "tbSendBin_delay_ms";
            this.tbSendBin_delay_ms.Size = new System.Drawing.Size(100, 20);
            this.tbSendBin_delay_ms.TabIndex = 20;
            this.tbSendBin_delay_ms.TextChanged += new System.EventHandler(this.tbSendBin_delay_ms_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 106);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(75, 26);
            this.label6.TabIndex = 21;
            this.label6.Text = "Send BIN file: \r\ndelay / ms\r\n";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 65);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(75, 26);
            this.label7.TabIndex = 22;
            this.label7.Text = "Send BIN file: \r\npacket size";
            // 
            // PreferencesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 390);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesDialog";
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.PreferencesDialog_Load);
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.tpMacros.ResumeLayout(false);
            this.tpMacros.PerformLayout();
            this.tpFonts.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.gbChart.ResumeLayout(false);
            this.gbChart.PerformLayout();
            this.gbOther.ResumeLayout(false);
            this.gbOther.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TextBox tbMaxPointsOnAdd;
        private System.Windows.Forms.ComboBox comboBox_AntiAlising;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tpFonts;
        private System.Windows.Forms.Button btnFont_text;
        private System.Windows.Forms.Button btnFont_commands;
        private System.Windows.Forms.Button btnFont_hex;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Button btn_OK;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TabPage tpMacros;
        private System.Windows.Forms.CheckBox cbCtrl_lineShortcut;
        private System.Windows.Forms.ComboBox comboBox_Macro;
        private System.Windows.Forms.Label label_macroModifier;
        private System.Windows.Forms.Label label_lineShortcutModifier;
        private System.Windows.Forms.CheckBox cbAlt_macro;
        private System.Windows.Forms.CheckBox cbShift_macro;
        private System.Windows.Forms.CheckBox cbCtrl_macro;
        private System.Windows.Forms.CheckBox cbAlt_lineShortcut;
        private System.Windows.Forms.CheckBox cbShift_lineShortcut;
        private System.Windows.Forms.RichTextBox rtbMacroText;
        private System.Windows.Forms.Label label_macroText;
        private System.Windows.Forms.Label label_macroKey;
        private System.Windows.Forms.Button btn_saveMacroText;
        private System.Windows.Forms.CheckBox cbMacros_parseHex;
        private System.Windows.Forms.Label label_lineHexShortcutModifier;
        private System.Windows.Forms.CheckBox cbAlt_lineShortcutHex;
        private System.Windows.Forms.CheckBox cbShift_lineShortcutHex;
        private System.Windows.Forms.CheckBox cbCtrl_lineShortcutHex;
        private System.Windows.Forms.CheckBox cbChart_resetVertZoom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cbText_scrollOnTextAdd;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbChart;
        private System.Windows.Forms.GroupBox gbOther;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbSendBin_delay_ms;
        private System.Windows.Forms.TextBox tbSendBin_packetSize;
    }
}
