using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Class used to transmit text messages, from non ipp devices to ipp devices.
    /// </summary>
    public class TextualIppPackage : IIppPackage
    {
        /// <summary>
        /// Possible line terminators.
        /// </summary>
        public static readonly char[] PossibleLineTerminators = new char[] { '\n', '\r' };
        /// <summary>
        /// Standar line terminator.
        /// </summary>
        public const char StandardLineTerminator = '\r';

        /// <summary>
        /// Content.
        /// </summary>
        string content;

        /// <summary>
        /// Test whether to wait for answer.
        /// </summary>
        bool waitForAnswer;

        /// <summary>
        /// Sets content from given string.
        /// </summary>
        /// <param name="text">Text</param>
        private void SetContent(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                content = string.Empty;
                return;
            }

            StringBuilder sb = new StringBuilder(text.Length);

            foreach (char c in text)
            {
                // Every '\n' and '\r' is removed, including ones in the middle of the text, so
                // content is always a single line.
                if (PossibleLineTerminators.Any(t => t == c) == false) // Removing end of line char from text
                {
                    sb.Append(c);
                }
            }

            string x = sb.ToString();

            if (string.IsNullOrEmpty(x))
            {
                content = string.Empty;
            }
            else
            {
                content = x;
            }
        }

        /// <summary>
        /// States if source (sender) of package demands acknowledge package for this action.
        /// </summary>
        public bool DemandAcknowledge
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True if we wait for answer before sending rest of data.
        /// </summary>
        public bool WaitForAnswer
        {
            get
            {
                return waitForAnswer;
            }
        }

        /// <summary>
        /// Method that serializes metadata and content into byte array, containing package, that can be sent over link.
        /// </summary>
        /// <returns>Serialized package.</returns>
        public byte[] Serialize()
        {
            string data = null;

            // Check if we have new line at the end
            if (this.content.IndexOf(StandardLineTerminator) < 0)
            {
                data = this.content + StandardLineTerminator;
            }
            else
            {
                data = this.content;
            }

            return Encoding.UTF8.GetBytes(data);
        }

        /// <summary>
        /// Retrieves content from package.
        /// </summary>
        /// <returns>content data or null, if no content could be retrieved.</returns>
        public IList<byte> GetContent()
        {
            return Encoding.UTF8.GetBytes(this.content).ToList();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text">Text data.</param>
        /// <param name="waitForAnswer">Wait for answer?</param>
        public TextualIppPackage(string text, bool waitForAnswer = false)
        {
            this.waitForAnswer = waitForAnswer;
            SetContent(text);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serializedPackage">Serialized package from which this package should deserialize.</param>
        public TextualIppPackage(IList<byte> serializedPackage)
        {
            this.waitForAnswer = false;
            // Incoming bytes are decoded as UTF-8, and the trailing terminators are then stripped
            // by SetContent.
            SetContent(Encoding.UTF8.GetString(serializedPackage.ToArray()));
        }
    }
}
