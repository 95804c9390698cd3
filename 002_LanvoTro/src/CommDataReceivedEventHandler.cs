namespace LanvoTro
{
    /// <summary>
    /// Handles CommunicationManager.DataReceivedEvent, raised on the thread that read the data.
    /// </summary>
    public delegate void CommDataReceivedEventHandler(object sender, CommDataReceivedEventArgs e);
}
