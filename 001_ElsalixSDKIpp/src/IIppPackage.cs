using System.Collections.Generic;

namespace Elsalix.SDK.Ipp
{
    /// <summary>
    /// Interface class of ipp package.
    /// </summary>
    public interface IIppPackage
    {
        /// <summary>
        /// States if source (sender) of package demands acknowledge package for this action.
        /// </summary>
        bool DemandAcknowledge { get; }

        /// <summary>
        /// Method serializes metadata and content into byte array, containing package, that can be sent over link.
        /// </summary>
        /// <returns>Serialized package.</returns>
        byte[] Serialize();

        /// <summary>
        /// Retrieves content from package.
        /// </summary>
        /// <returns>Content data or null, if no content can be retrieved.</returns>
        IList<byte> GetContent();
    }
}
