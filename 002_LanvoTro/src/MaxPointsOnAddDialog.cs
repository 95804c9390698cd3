/*
 * Lets the user edit an integer limit in a text box and returns it through MaxPointsOnAdd after
 * OK. The constructor fills the box, showing int.MaxValue as empty text. Each text change enables
 * OK only when the box is empty or parses as an int. The OK click converts the text back, with
 * empty text becoming int.MaxValue.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace LanvoTro
{
    public partial class MaxPointsOnAddDialog : Form
    {
        private int _maxPointsOnAdd;
        private NumberFormatInfo _numberFormat;
        private bool _correct;

        public MaxPointsOnAddDialog() : this(0) { }

        public MaxPointsOnAddDialog(double maxPointsOnAdd)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;

            this._numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

            // This reverses the empty-text mapping used in button_OK_Click.
            if (maxPointsOnAdd == int.MaxValue)
            {
                this.textBox1.Text = String.Empty;
            }
            else
            {
                this.textBox1.Text = maxPointsOnAdd.ToString();
            }
            this._correct = true;
            this.button_OK.Select();
        }

        public int MaxPointsOnAdd { get { return this._maxPointsOnAdd; } }

        private void button_OK_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == String.Empty)
            {
                this._maxPointsOnAdd = int.MaxValue;
                return;
            }
            // With NumberStyles.Float, an exponent or a zero fraction is accepted: "1e3" gives
            // 1000, while "2.5" fails. Text that fails has already disabled OK in
            // textBox1_TextChanged.
            int.TryParse(textBox1.Text, NumberStyles.Float, _numberFormat, out _maxPointsOnAdd);
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (textBox1.Text == String.Empty)
            {
                textBox1.BackColor = Color.White;
                _correct = true;
            }
            else
            {
                int x;
                if (int.TryParse(textBox1.Text, NumberStyles.Float,_numberFormat, out x))
                {
                    textBox1.BackColor = Color.White;
                    _correct = true;
                }
                else
                {
                    textBox1.BackColor = Color.Coral;
                    _correct = false;
                }
            }

            if (_correct)
            {
                this.button_OK.Enabled = true;
            }
            else
            {
                this.button_OK.Enabled = false;
            }
        }

    }
}
