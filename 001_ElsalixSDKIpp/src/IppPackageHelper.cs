using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Helper class that offers useful methods.
    /// </summary>
    public static class IppPackageHelper
    {
        /// <summary>
        /// Device address at home.
        /// </summary>
        public const char HOME_ADDRESS = 'P';

        /// <summary>
        /// Remote device address.
        /// </summary>
        public const char REMOTE_ADDRESS = 'G';

        /// <summary>
        /// Creates standart package with given content.
        /// </summary>
        /// <param name="content">Content</param>
        /// <param name="encoding">Content encoding of package.</param>
        /// <param name="from">From device address.</param>
        /// <param name="to">To device address.</param>
        /// <returns>Standard package for sending.</returns>
        static public StandardIppPackage CreateStandardPackage(IList<byte> content, DataIppPackage.Encoding encoding = DataIppPackage.Encoding.Utf8,
            char from = HOME_ADDRESS, char to = REMOTE_ADDRESS)
        {
            // Ports are fixed to '-'; only the device addresses vary.
            return new StandardIppPackage(from, to,
                '-', '-', content, encoding);
        }

        /// <summary>
        /// Creates standart package with given content.
        /// </summary>
        /// <param name="text">Text content</param>
        /// <param name="encoding">Content encoding of package.</param>
        /// <param name="from">From device address.</param>
        /// <param name="to">To device address.</param>
        /// <returns>Standard package for sending.</returns>
        static public StandardIppPackage CreateStandardPackage(string text, DataIppPackage.Encoding encoding = DataIppPackage.Encoding.Utf8,
            char from = HOME_ADDRESS, char to = REMOTE_ADDRESS)
        {
            return new StandardIppPackage(from, to,
                '-', '-', ConvertTextToByteList(text), encoding);
        }

        /// <summary>
        /// Creates textual package with given content.
        /// </summary>
        /// <param name="text">Text content</param>
        /// <param name="waitForAnswer">Wait for answer before continuing?</param>
        /// <returns>Standard package for sending.</returns>
        static public TextualIppPackage CreateTextualPackage(string text, bool waitForAnswer = false)
        {
            return new TextualIppPackage(text, waitForAnswer);
        }

        /// <summary>
        /// Converts byte list to text string using UTF8 encoding.
        /// </summary>
        /// <param name="list">List of bytes.</param>
        /// <returns>String containing text from given byte list.</returns>
        static public string ConvertByteListToText(IList<byte> list)
        {
            // A null list throws.
            return Encoding.UTF8.GetString(list.ToArray());
        }

        /// <summary>
        /// Converts text string to byte list using UTF8 encoding.
        /// </summary>
        /// <param name="text">Text to convert.</param>
        /// <returns>Byte list with given text.</returns>
        static public IList<byte> ConvertTextToByteList(string text)
        {
            return Encoding.UTF8.GetBytes(text).ToList();
        }
    }
}
