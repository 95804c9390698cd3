namespace LanvoTro
{
    /// <summary>
    /// Kind of a byte in the InputBuffer; it chooses the colour the byte is shown in (see
    /// ByteContainer.ToColor). Stored as an int in buffer files, so the order must not change.
    /// </summary>
    public enum ByteType
    {
        Received,
        Sent,
        Comment,
        Error
    }
}
