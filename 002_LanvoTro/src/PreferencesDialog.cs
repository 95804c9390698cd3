/*
 * Lets the user edit a copy of the application's settings and write them back on OK.
 * PreferencesDialog_Load copies each value from Settings.Default into a private field and shows it
 * in its control. The event handlers keep those fields in step with the user's edits, and they
 * keep one validity flag per checked input. UpdateOkButtonStatus enables OK only while every flag
 * holds. btn_OK_Click is the only place that writes the fields back to Settings.Default, so Cancel
 * leaves the settings as they were.
 */
using LanvoTro.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LanvoTro
{
    public partial class PreferencesDialog : Form
    {
        /// <summary>
        /// Validity flags, one per input that can be wrong. Each is set by its own handler, and
        /// UpdateOkButtonStatus requires all four to be true before OK can be pressed.
        /// </summary>
        private bool _correct_maxPointsOnAdd;
        private bool _correct_modifiers;
        private bool _correct_sendBin_packetSize;
        private bool _correct_sendBin_delay_ms;

        /// <summary>
        /// A copy of the current culture's number format, used by every TryParse in this dialog.
        /// Typed numbers are therefore read with the user's own digit and sign conventions.
        /// </summary>
        private NumberFormatInfo _numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        /// <summary>
        /// The fields from here down are working copies of the settings. Edits change only these
        /// until OK writes them to Settings.Default.
        /// </summary>
        private AntiAliasingStyles _antiAliasing;
        private int _maxPointsOnAdd;
        private bool _resetVertZoom;
        private bool _scrollOnTextAdd;
        private int _sendBin_packetSize;
        private int _sendBin_delay_ms;
        private Keys _macroModifier;
        private Keys _lineShortcutModifier;
        private Keys _lineShortcutHexModifier;
        /// <summary>
        /// Ten macro slots. Index 0 to 9 matches Macro_0 to Macro_9 and the keys F1 to F10.
        /// </summary>
        private string[] _macros = new string[10];
        /// <summary>
        /// Bit n set means macro slot n is marked for hex parsing. For example, bit 1 &lt;&lt; 2
        /// belongs to F3.
        /// </summary>
        private MacroHexFlags _macroHexFlags;
        private Font _textFont;
        private Font _hexFont;
        private Font _commandsFont;

        public PreferencesDialog()
        {
            InitializeComponent();
            // Centers the dialog over its owner when it is shown with one.
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Uses the enum's own names as items, so the chosen text can be turned back into a value
        /// with Enum.Parse in cbAntiAlising_SelectionChangeCommitted.
        /// </summary>
        private void ComboBox_AntiAlising_SetValues(ComboBox cb)
        {
            foreach(string str in Enum.GetNames(typeof(AntiAliasingStyles)))
                cb.Items.Add(str);
        }

        /// <summary>
        /// Adds F1 through F10 in key order, which relies on those Keys values being consecutive.
        /// An item's position therefore equals its key minus F1, which is the index the macro
        /// handlers compute.
        /// </summary>
        private void ComboBox_MacroKey_SetValues(ComboBox cb)
        {
            for (Keys k = Keys.F1; k <= Keys.F10; ++k)
                cb.Items.Add(k);
        }

        /// <summary>
        /// The three modifier combinations must all differ from one another, compared as whole
        /// combinations. Ctrl against Ctrl+Shift is allowed, but Ctrl against Ctrl turns all three
        /// labels red and clears _correct_modifiers. Two empty combinations also count as a clash.
        /// </summary>
        private void ValidateModifiers()
        {
            if ((_macroModifier == _lineShortcutModifier) || (_macroModifier == _lineShortcutHexModifier) || (_lineShortcutHexModifier == _lineShortcutModifier))
                _correct_modifiers = false;
            else
                _correct_modifiers = true;

            Color color;
            if (_correct_modifiers == true)
                color = Color.Black;
            else
                color = Color.Red;
            label_lineShortcutModifier.ForeColor = color;
            label_lineHexShortcutModifier.ForeColor = color;
            label_macroModifier.ForeColor = color;
        }

        private void UpdateOkButtonStatus()
        {
            if (_correct_maxPointsOnAdd == true && _correct_modifiers == true && _correct_sendBin_packetSize == true && _correct_sendBin_delay_ms == true)
                btn_OK.Enabled = true;
            else
                btn_OK.Enabled = false;
        }

        /// <summary>
        /// The order of steps matters here. Combo items must exist before their Text is set. The
        /// flags are set to true before any text is assigned, because assigning text fires the
        /// TextChanged handlers, which call UpdateOkButtonStatus. The fields are loaded before the
        /// checkboxes are set, so the CheckedChanged handlers that fire only OR in bits that are
        /// already present.
        /// </summary>
        private void PreferencesDialog_Load(object sender, EventArgs e)
        {
            ComboBox_AntiAlising_SetValues(comboBox_AntiAlising);
            ComboBox_MacroKey_SetValues(comboBox_Macro);

            _correct_maxPointsOnAdd = true;
            _correct_modifiers      = true;
            _correct_sendBin_packetSize = true;
            _correct_sendBin_delay_ms = true;

            _antiAliasing   = Settings.Default.Chart_AntiAliasing;
            _maxPointsOnAdd = Settings.Default.Chart_MaxPointsOnAdd;
            _resetVertZoom = Settings.Default.Chart_ResetVertZoomOnAdd;
            _scrollOnTextAdd = Settings.Default.Text_ScrollOnTextAdd;
            _sendBin_packetSize = Settings.Default.SendBin_packetSize;
            _sendBin_delay_ms = Settings.Default.SendBin_delay_ms;

            _macros[0] = Settings.Default.Macro_0;
            _macros[1] = Settings.Default.Macro_1;
            _macros[2] = Settings.Default.Macro_2;
            _macros[3] = Settings.Default.Macro_3;
            _macros[4] = Settings.Default.Macro_4;
            _macros[5] = Settings.Default.Macro_5;
            _macros[6] = Settings.Default.Macro_6;
            _macros[7] = Settings.Default.Macro_7;
            _macros[8] = Settings.Default.Macro_8;
            _macros[9] = Settings.Default.Macro_9;

            _macroModifier = Settings.Default.MacroModifier;
            _lineShortcutModifier = Settings.Default.LineShortcutModifier;
            _lineShortcutHexModifier = Settings.Default.LineShortcutHexModifier;
            _macroHexFlags = Settings.Default.MacroHexFlags;

            _textFont = Settings.Default.Text_Font;
            _hexFont = Settings.Default.Hex_Font;
            _commandsFont = Settings.Default.Commands_Font;

            // Int32.MaxValue stands for no limit and is shown as an empty box.
            // tbMaxPointsOnAdd_TextChanged maps an empty box back to Int32.MaxValue.
            if (_maxPointsOnAdd == Int32.MaxValue)
                tbMaxPointsOnAdd.Text = String.Empty;
            else
                tbMaxPointsOnAdd.Text = _maxPointsOnAdd.ToString();
            // On a DropDownList combo, assigning Text selects the item with that name.
            comboBox_AntiAlising.Text = Enum.GetName(typeof(AntiAliasingStyles), _antiAliasing);
            cbChart_resetVertZoom.Checked = _resetVertZoom;

            cbText_scrollOnTextAdd.Checked = _scrollOnTextAdd;

            tbSendBin_packetSize.Text = _sendBin_packetSize.ToString();
            tbSendBin_delay_ms.Text = _sendBin_delay_ms.ToString();

            // Each checkbox shows one bit of the stored combination. For example, Control|Shift
            // checks Ctrl and Shift and leaves Alt clear.
            cbCtrl_lineShortcut.Checked    = (_lineShortcutModifier & Keys.Control) == Keys.Control;
            cbAlt_lineShortcut.Checked     = (_lineShortcutModifier & Keys.Alt) == Keys.Alt;
            cbShift_lineShortcut.Checked   = (_lineShortcutModifier & Keys.Shift) == Keys.Shift;

            cbCtrl_lineShortcutHex.Checked  = (_lineShortcutHexModifier & Keys.Control) == Keys.Control;
            cbAlt_lineShortcutHex.Checked   = (_lineShortcutHexModifier & Keys.Alt) == Keys.Alt;
            cbShift_lineShortcutHex.Checked = (_lineShortcutHexModifier & Keys.Shift) == Keys.Shift;

            cbCtrl_macro.Checked    = (_macroModifier & Keys.Control) == Keys.Control;
            cbAlt_macro.Checked     = (_macroModifier & Keys.Alt) == Keys.Alt;
            cbShift_macro.Checked   = (_macroModifier & Keys.Shift) == Keys.Shift;

            // Tooltips explain the inputs whose meaning is not obvious from their labels.
            toolTip.SetToolTip(tbMaxPointsOnAdd,
                       "The maximum points the chart\n" +
                       "will display when new points\n" +
                       "are added. When more points\n" +
                       "are added the chart will scroll.\n" +
                       "Does not affect zooming when\n" +
                       "no data is being added.\n");
            toolTip.SetToolTip(btn_saveMacroText, "You have to click this button\nfor the change to take effect.");
            toolTip.SetToolTip(tbSendBin_packetSize,
                       "Number of bytes to send at\n" +
                       "a time. 0 means whole file is\n" +
                       "is sent in one packet.");
            toolTip.SetToolTip(tbSendBin_delay_ms,
                       "Delay in miliseconds that the\n" +
                       "terminal waits before sending\n" +
                       "a new packet of bytes.");
        }

        private void cbAntiAlising_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The text always comes from the Enum.GetNames list, so the parse matches a defined
            // value.
            _antiAliasing = (AntiAliasingStyles)Enum.Parse(typeof(AntiAliasingStyles), comboBox_AntiAlising.Text);
        }

        /// <summary>
        /// Handles three cases. Empty text means unlimited (Int32.MaxValue) and counts as valid.
        /// Text that fails to parse, such as "12a", paints the box coral and marks it invalid. Any
        /// other text is stored as the new limit. TryParse writes 0 to the field on failure, but OK
        /// stays disabled until the text is corrected.
        /// </summary>
        private void tbMaxPointsOnAdd_TextChanged(object sender, EventArgs e)
        {
            if (tbMaxPointsOnAdd.Text == String.Empty)
            {
                tbMaxPointsOnAdd.BackColor = Color.White;
                _maxPointsOnAdd = Int32.MaxValue;
                _correct_maxPointsOnAdd = true;
            }
            else if (Int32.TryParse(tbMaxPointsOnAdd.Text, NumberStyles.Integer, _numberFormat, out _maxPointsOnAdd) == false)
            {
                tbMaxPointsOnAdd.BackColor = Color.Coral;
                _correct_maxPointsOnAdd = false;
            }
            else
            {
                tbMaxPointsOnAdd.BackColor = Color.White;
                _correct_maxPointsOnAdd = true;
            }
            UpdateOkButtonStatus();
        }

        private void cbChart_resetVertZoom_CheckedChanged(object sender, EventArgs e)
        {
            _resetVertZoom = cbChart_resetVertZoom.Checked;
        }

        private void cbText_scrollOnTextAdd_CheckedChanged(object sender, EventArgs e)
        {
            _scrollOnTextAdd = cbText_scrollOnTextAdd.Checked;
        }

        private void tbSendBin_packetSize_TextChanged(object sender, EventArgs e)
        {
            // Unlike the max-points box, empty text is not accepted here: it fails TryParse and
            // marks the field invalid. A typed 0 parses normally.
            if (Int32.TryParse(tbSendBin_packetSize.Text, NumberStyles.Integer, _numberFormat, out _sendBin_packetSize))
            {
                tbSendBin_packetSize.BackColor = Color.White;
                _correct_sendBin_packetSize = true;
            }
            else
            {
                tbSendBin_packetSize.BackColor = Color.Coral;
                _correct_sendBin_packetSize = false;
            }
            UpdateOkButtonStatus();
        }

        private void tbSendBin_delay_ms_TextChanged(object sender, EventArgs e)
        {
            // Follows the same rules as the packet-size box: the text must parse as an integer, or
            // the box turns coral and OK is disabled.
            if (Int32.TryParse(tbSendBin_delay_ms.Text, NumberStyles.Integer, _numberFormat, out _sendBin_delay_ms))
            {
                tbSendBin_delay_ms.BackColor = Color.White;
                _correct_sendBin_delay_ms = true;
            }
            else
            {
                tbSendBin_delay_ms.BackColor = Color.Coral;
                _correct_sendBin_delay_ms = false;
            }
            UpdateOkButtonStatus();
        }

        /// <summary>
        /// Maps the sending checkbox to its modifier bit. The bit is set when the box is checked
        /// and cleared when unchecked. For example, starting from Control, checking Shift gives
        /// Control|Shift, and then unchecking Ctrl leaves Shift. The clash check and the OK state
        /// are then recomputed.
        /// </summary>
        private void checkBoxLine_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            Keys k;

            if (cb == cbCtrl_lineShortcut)
                k = Keys.Control;
            else if (cb == cbAlt_lineShortcut)
                k = Keys.Alt;
            else if (cb == cbShift_lineShortcut)
                k = Keys.Shift;
            else
                k = Keys.None;

            if (cb.Checked == true)
                _lineShortcutModifier |= k;
            else
                _lineShortcutModifier &= ~k;

            ValidateModifiers();
            UpdateOkButtonStatus();
        }

        /// <summary>
        /// Does the same bit update as checkBoxLine_CheckedChanged, applied to the line hex
        /// shortcut combination.
        /// </summary>
        private void checkBoxLineHex_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            Keys k;

            if (cb == cbCtrl_lineShortcutHex)
                k = Keys.Control;
            else if (cb == cbAlt_lineShortcutHex)
                k = Keys.Alt;
            else if (cb == cbShift_lineShortcutHex)
                k = Keys.Shift;
            else
                k = Keys.None;

            if (cb.Checked == true)
                _lineShortcutHexModifier |= k;
            else
                _lineShortcutHexModifier &= ~k;

            ValidateModifiers();
            UpdateOkButtonStatus();
        }

        /// <summary>
        /// Does the same bit update as checkBoxLine_CheckedChanged, applied to the macro
        /// combination.
        /// </summary>
        private void checkBoxMacro_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            Keys k;

            if (cb == cbCtrl_macro)
                k = Keys.Control;
            else if (cb == cbAlt_macro)
                k = Keys.Alt;
            else if (cb == cbShift_macro)
                k = Keys.Shift;
            else
                k = Keys.None;

            if (cb.Checked == true)
                _macroModifier |= k;
            else
                _macroModifier &= ~k;

            ValidateModifiers();
            UpdateOkButtonStatus();
        }

        private void comboBox_Macro_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Selecting all and then replacing SelectedText swaps out the editor's whole content.
            rtbMacroText.SelectAll();
            // Turns the chosen key into a slot index. For example, F4 minus F1 gives 3.
            int idx = (int)(Keys)comboBox_Macro.SelectedItem - (int)Keys.F1;
            rtbMacroText.SelectedText = _macros[idx];

            // The slot's bit in the hex flags. For index 3 this is 1 << 3 = 8, which sets the
            // Parse Hex box.
            MacroHexFlags flag = (MacroHexFlags)(1 << idx);

            cbMacros_parseHex.Checked = (_macroHexFlags & flag) == flag;
        }

        /// <summary>
        /// Stores the editor text into the selected slot, and stores that slot's hex flag from the
        /// Parse Hex box. Nothing is stored when no key has been chosen yet. Switching keys without
        /// pressing this button discards the edit.
        /// </summary>
        private void btn_applyMacroText_Click(object sender, EventArgs e)
        {
            if (comboBox_Macro.SelectedItem == null)
                return;

            int idx = (int)(Keys)comboBox_Macro.SelectedItem - (int)Keys.F1;
            // Newlines from the editor are turned into carriage returns, so a stored macro
            // separates its lines with "\r".
            string macro_text = Regex.Replace(rtbMacroText.Text, "\n", "\r");

            _macros[idx] = macro_text;

            MacroHexFlags flag = (MacroHexFlags)(1 << idx);
            if (cbMacros_parseHex.Checked == true)
                _macroHexFlags |= flag;
            else
                _macroHexFlags &= ~flag;
        }

        /// <summary>
        /// Opens a font picker preset to the current hex font. Only OK replaces the stored font,
        /// and the picker is disposed after it closes.
        /// </summary>
        private void btnFont_hex_Click(object sender, EventArgs e)
        {
            FontDialog dialog = new FontDialog();
            dialog.Font = _hexFont;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _hexFont = dialog.Font;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Works like btnFont_hex_Click, but for the text font.
        /// </summary>
        private void btnFont_text_Click(object sender, EventArgs e)
        {
            FontDialog dialog = new FontDialog();
            dialog.Font = _textFont;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _textFont = dialog.Font;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Works like btnFont_hex_Click, but for the commands font.
        /// </summary>
        private void btnFont_commands_Click(object sender, EventArgs e)
        {
            FontDialog dialog = new FontDialog();
            dialog.Font = _commandsFont;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _commandsFont = dialog.Font;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Copies every working value back into Settings.Default. This can only run while all
        /// validity flags hold, because the button is disabled otherwise. The button's
        /// DialogResult.OK closes the dialog once this handler returns.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            Settings.Default.Chart_AntiAliasing = _antiAliasing;
            Settings.Default.Chart_MaxPointsOnAdd = _maxPointsOnAdd;
            Settings.Default.Chart_ResetVertZoomOnAdd = _resetVertZoom;

            Settings.Default.Text_ScrollOnTextAdd = _scrollOnTextAdd;

            Settings.Default.SendBin_packetSize = _sendBin_packetSize;
            Settings.Default.SendBin_delay_ms = _sendBin_delay_ms;

            Settings.Default.Macro_0 = _macros[0];
            Settings.Default.Macro_1 = _macros[1];
            Settings.Default.Macro_2 = _macros[2];
            Settings.Default.Macro_3 = _macros[3];
            Settings.Default.Macro_4 = _macros[4];
            Settings.Default.Macro_5 = _macros[5];
            Settings.Default.Macro_6 = _macros[6];
            Settings.Default.Macro_7 = _macros[7];
            Settings.Default.Macro_8 = _macros[8];
            Settings.Default.Macro_9 = _macros[9];

            Settings.Default.MacroModifier = _macroModifier;
            Settings.Default.LineShortcutModifier = _lineShortcutModifier;
            Settings.Default.LineShortcutHexModifier = _lineShortcutHexModifier;
            Settings.Default.MacroHexFlags = _macroHexFlags;

            Settings.Default.Text_Font = _textFont;
            Settings.Default.Hex_Font = _hexFont;
            Settings.Default.Commands_Font = _commandsFont;
        }
    }
}
