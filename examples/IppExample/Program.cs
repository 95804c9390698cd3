/*
 * Connects over Ethernet to the host and port given as the first two arguments. If the connection
 * opens, it sends a standard package and then a textual package, and after each one prints the
 * send result and the receive result, with the answer's type and its content as text.
 */
using System;
using Elsalix.SDK.Ipp;

namespace IppExample
{
    /// <summary>
    /// Sends a standard and a textual package to an IPP device and prints what comes back.
    ///   mono IppExample.exe host port
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Missing arguments or a port that is not a number throw before any connection is
            // made.
            using (EthernetIppLink link = new EthernetIppLink(args[0], int.Parse(args[1])))
            using (IppConnection connection = new IppConnection(link, 2000, 2000, 3))
            {
                connection.Open();
                // Opening may leave the connection closed, so its state is checked; the using
                // blocks still dispose both objects on this return.
                if (!connection.IsOpen)
                {
                    Console.WriteLine("Could not connect to " + args[0] + ":" + args[1]);
                    return;
                }

                IIppPackage[] packages =
                {
                    IppPackageHelper.CreateStandardPackage("Hello"),
                    IppPackageHelper.CreateTextualPackage("PING")
                };
                foreach (IIppPackage package in packages)
                {
                    Console.WriteLine("Sent " + package.GetType().Name + ": " + connection.SendPackage(package));

                    IIppPackage answer;
                    IppConnection.ReceiveResult result = connection.ReceivePackage(out answer);
                    // The answer may be null, and then only the result is printed.
                    Console.WriteLine("Received " + result + (answer == null ? "" :
                        " " + answer.GetType().Name + ": " + IppPackageHelper.ConvertByteListToText(answer.GetContent())));
                }
                connection.Close();
            }
        }
    }
}
