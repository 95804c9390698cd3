using System;
using System.Runtime.Serialization;
using System.Drawing;

namespace LanvoTro
{
    /// <summary>
    /// Used to store information about a byte (value, type of message, ...)
    /// </summary>
    [Serializable]
    public struct ByteContainer : ISerializable
    {
        /// <summary>
        /// As a struct it is copied by value, so changing Byte or Type on a copy taken from a list
        /// leaves the stored element unchanged.
        /// </summary>
        private Byte _byte; // the value of the byte
        private ByteType _type; // the type of the byte

        /// <summary>
        /// General constructor
        /// </summary>
        /// <param name="oneByte">Value of the byte</param>
        /// <param name="type">Type of byte, received or sent</param>
        public ByteContainer(Byte oneByte, ByteType type)
        {
            this._byte = oneByte;
            this._type = type;
        }

        #region Properties
        public Byte Byte
        {
            get { return this._byte; }
            set { this._byte = value; }
        }

        public ByteType Type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        #endregion

        /// <summary>
        /// Gives color-value of the specified byte when it is added to the OutputText (specified enum ByteType)
        /// </summary>
        public Color ToColor()
        {
            // These colours must match the \cf mapping in OutputText.bw_DoWork. There Pink, and
            // any colour not listed, is drawn with \cf1, which is black.
            switch(this._type)
            {
                case ByteType.Received:
                    return Color.Blue;
                case ByteType.Sent:
                    return Color.Green;
                case ByteType.Comment:
                    return Color.Black;
                case ByteType.Error:
                    return Color.Red;
                default:
                    return Color.Pink;
            }
        }

        #region ISerializable
        //
        // ISerializable implementation to easier manage serialization
        //

        public ByteContainer(SerializationInfo info, StreamingContext ctxt)
        {
            // The keys "byte" and "type" must match those written in GetObjectData.
            this._byte = info.GetByte("byte");
            this._type = (ByteType)info.GetValue("type", typeof(ByteType));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("byte", this._byte);
            info.AddValue("type", this._type);
        }
        #endregion
    }
}
