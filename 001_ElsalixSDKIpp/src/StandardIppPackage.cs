using System.Collections.Generic;
using System.Linq;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Class used to transmit binary data, on ipp devices.
    /// </summary>
    public class StandardIppPackage : DataIppPackage
    {
        /// <summary>
        /// IPP command.
        /// </summary>
        public const char COMMAND = 'S';

        /// <summary>
        /// This methods retrieves IPP command.
        /// </summary>
        protected override char Command
        {
            get
            {
                return COMMAND;
            }
        }

        /// <summary>
        /// Returns additional data associated with package.
        /// </summary>
        protected override byte[] AdditionalData
        {
            get
            {
                // Standard packages add no fields of their own beyond those of DataIppPackage.
                return base.AdditionalData;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fromDevice">Source address.</param>
        /// <param name="toDevice">Destination address.</param>
        /// <param name="srcPort">Source port.</param>
        /// <param name="dstPort">Destination port.</param>
        /// <param name="content">Package data.</param>
        /// <param name="encoding">Encoding of content.</param>
        public StandardIppPackage(char fromDevice, char toDevice, char srcPort, char dstPort, IList<byte> content,
            DataIppPackage.Encoding encoding) : base(fromDevice, toDevice, srcPort, dstPort, content, encoding)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serializedPackage">Serialized package from which this package should deserialize.</param>
        public StandardIppPackage(byte[] serializedPackage) : base(serializedPackage)
        {
        }
    }
}
