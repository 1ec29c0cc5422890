/*
 * Sends SML messages to a device over a serial port or TCP, and turns the replies back into
 * message objects. A UDP broadcast path is also available. Messages travel as text of hex digits.
 * The SendReceiveSMLMessage overloads serialize messages to XML and have SML_LibInterface turn
 * that into a PDU string. Transparent then packs each digit pair into one raw byte, and the bytes
 * go to the transport chosen by the ComChannel setting. Each transport writes, waits, and reads
 * until the raw end sequence appears or no more data comes, logging the channel, sent bytes and
 * received bytes as hex text. Replies are split into messages at each start sequence, expanded
 * back to hex text with SecureASCII, and parsed through PDUToXML and DeserializeList. Channel,
 * port, addresses, handshake and timeouts all come from the shared Utilities.Settings instance.
 * SendReceiveViaEthernetUDP is not reached from the SendReceiveSMLMessage overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;

namespace gridmodule_configtool.SML_Communication
{
    class Communication
    {
        /// <summary>
        /// Serves as the TCP destination port, and as the local port the UDP client binds to and
        /// broadcasts to.
        /// </summary>
        const int IP_REQUEST_PORT = 7259;
        /// <summary>
        /// The baud rate is fixed; only the handshake mode comes from the settings.
        /// </summary>
        const int COM_BAUDRATE = 115200;

        #region basic messages

        /// <summary>
        /// Serializes all messages into one XML document, converts it to a PDU string and sends it
        /// with the default delay of -1.
        /// </summary>
        public static List<_SML_Message> SendReceiveSMLMessage(List<_SML_Message> messages)
        {
            string xml = _SML_Message.SerializeList(messages);
            return SendReceiveSMLMessage(SML_LibInterface.XMLToPDU(xml));
        }

        /// <summary>
        /// Delay -1 means each transport's default wait: 5000 ms before the first serial read, and
        /// no wait at all on TCP.
        /// </summary>
        public static List<_SML_Message> SendReceiveSMLMessage(string messagePDU)
        {
            return SendReceiveSMLMessage(messagePDU, -1);
        }

        /// <summary>
        /// Sends the PDU and parses every reply message. messagePDU must consist of hex digit
        /// pairs, since Transparent packs each pair into one byte: "1B01" becomes 0x1B, 0x01. delay
        /// is the wait in ms before reading, or -1 for the default, and the serial path allows 2
        /// consecutive read timeouts. If ComChannel matches neither the COM nor the Ethernet
        /// resource string, nothing is sent and an empty list is returned. No exception is caught
        /// here, so TimeoutException and socket or port errors reach the caller.
        /// </summary>
        public static List<_SML_Message> SendReceiveSMLMessage(string messagePDU, int delay)
        {
            List<_SML_Message> smlMessages = new List<_SML_Message>();
            string messagesXML = "";

            byte[] sendBytes;
            sendBytes = System.Text.Encoding.ASCII.GetBytes(messagePDU);
            // From here on the data is raw bytes; the log and the parser see it again as hex text
            // through SecureASCII.
            sendBytes = Transparent(sendBytes.ToList()).ToArray();

            List<byte[]> recievedBytesList = new List<byte[]>();

            if (Utilities.Settings.Instance.ComChannel == gridmodule_configtool.Properties.Resources.settings_COM)
            {
                // The serial path hands back the whole reply as one chunk.
                recievedBytesList.Add(SendReceiveViaCOM(sendBytes, Utilities.Settings.Instance.ComPort, delay, 2));
            }
            else if (Utilities.Settings.Instance.ComChannel == gridmodule_configtool.Properties.Resources.settings_Ethernet)
            {
                // The TCP path returns one chunk per Receive call, so one message can span several
                // chunks; the loop below joins them again.
                recievedBytesList = SendReceiveViaEthernetTCP(sendBytes, Utilities.Settings.Instance.IP_Destination, delay);
            }


            #region recieved messages: remove BOM, building of messages

            List<string> recievedMessagePDUs = new List<string>();

            foreach (byte[] resultBytes in recievedBytesList)
            {
                // Empty chunks (nothing was available yet) are dropped without being added to any
                // message.
                if (resultBytes.Length > 0)
                {
                    // A chunk that starts with the start sequence (four 0x1B bytes, then 0x01)
                    // opens a new message. Any other chunk, a short one or the end sequence alone
                    // among them, continues the previous one, so the first chunk must start with
                    // this sequence or the index below is -1 and throws.
                    if (resultBytes.Length > 4 && resultBytes[0] == 0x1B && resultBytes[1] == 0x1B && resultBytes[2] == 0x1B && resultBytes[3] == 0x1B && resultBytes[4] == 0x01)
                    {
                      // Stored as hex text, two characters per byte, which is the form PDUToXML
                      // takes; the start sequence stays part of the text.
                      recievedMessagePDUs.Add(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray()));
                    }
                    else
                    {
                        recievedMessagePDUs[recievedMessagePDUs.Count - 1] += System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray());
                    }
                }
            }

            #endregion

            // Each joined message is converted and parsed on its own, and its messages are
            // appended in arrival order.
            foreach (string resPDU in recievedMessagePDUs)
            {
                messagesXML = SML_LibInterface.PDUToXML(resPDU);
                smlMessages.AddRange(_SML_Message.DeserializeList(messagesXML));
            }

            return smlMessages;
        }

        /// <summary>
        /// Variant for replies that take long to arrive. Serial reads tolerate 12 consecutive read
        /// timeouts instead of 2, each but the last followed by the 5000 ms default wait. With
        /// ConnectionTimeout 1000 that is up to 5 s + 12 × 1 s + 11 × 5 s = 72 s before
        /// TimeoutException. TCP uses the delayed-read receive loop. No empty-chunk check is
        /// needed: the serial read only returns after the end sequence, and the delayed TCP loop
        /// only receives when data is available.
        /// </summary>
        public static List<_SML_Message> SendReceiveSMLMessage_DelayedRead(string messagePDU)
        {
            List<_SML_Message> smlMessages = new List<_SML_Message>();

            byte[] sendBytes;
            sendBytes = System.Text.Encoding.ASCII.GetBytes(messagePDU);
            sendBytes = Transparent(sendBytes.ToList()).ToArray();

            List<byte[]> recievedBytesList = new List<byte[]>();

            if (Utilities.Settings.Instance.ComChannel == gridmodule_configtool.Properties.Resources.settings_COM)
            {
                recievedBytesList.Add(SendReceiveViaCOM(sendBytes, Utilities.Settings.Instance.ComPort, -1, 12));
            }
            else if (Utilities.Settings.Instance.ComChannel == gridmodule_configtool.Properties.Resources.settings_Ethernet)
            {
                recievedBytesList = SendReceiveViaEthernetTCP_DelayedRead(sendBytes, Utilities.Settings.Instance.IP_Destination);
            }


            #region recieved messages: remove BOM, building of messages

            List<string> recievedMessagePDUs = new List<string>();

            foreach (byte[] resultBytes in recievedBytesList)
            {
                // As in the normal path, only the start sequence opens a new message; a chunk under
                // five bytes continues the previous one.
                if (resultBytes.Length > 4 && resultBytes[0] == 0x1B && resultBytes[1] == 0x1B && resultBytes[2] == 0x1B && resultBytes[3] == 0x1B && resultBytes[4] == 0x01)
                {
                    recievedMessagePDUs.Add(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray()));
                }
                else
                {
                    recievedMessagePDUs[recievedMessagePDUs.Count - 1] += System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray());
                }
            }

            #endregion

            foreach (string resPDU in recievedMessagePDUs)
            {
                // Same conversion and parsing as in SendReceiveSMLMessage.
                smlMessages.AddRange(_SML_Message.DeserializeList(SML_LibInterface.PDUToXML(resPDU)));
            }

            return smlMessages;
        }
        #endregion

        #region COM functions
            /// <summary>
            /// Opens the port, writes the bytes, and reads one byte at a time until the end
            /// sequence appears. Throws TimeoutException after numberOfReadTimeouts read timeouts
            /// in a row. The port is closed on every way out, an exception included.
            /// </summary>
            public static byte[] SendReceiveViaCOM(byte[] sendBytes, String comPort, int timeout, int numberOfReadTimeouts)
            {
                SerialPort serialPort = new SerialPort(comPort);
                // ReadTimeout bounds each single-byte Read; every timeout there counts toward
                // numberOfReadTimeouts.
                serialPort.ReadTimeout = gridmodule_configtool.Utilities.Settings.Instance.ConnectionTimeout;
                serialPort.BaudRate = COM_BAUDRATE;

                // The handshake setting is matched against resource strings; any value that
                // matches none of them gives Handshake.None.
                if (gridmodule_configtool.Utilities.Settings.Instance.Handshake == gridmodule_configtool.Properties.Resources.com_Handshake_XOnXOff)
                {
                    serialPort.Handshake = Handshake.XOnXOff;
                }
                else if (gridmodule_configtool.Utilities.Settings.Instance.Handshake == gridmodule_configtool.Properties.Resources.com_Handshake_RTS_XOnXOff)
                {
                    serialPort.Handshake = Handshake.RequestToSendXOnXOff;
                }
                else if (gridmodule_configtool.Utilities.Settings.Instance.Handshake == gridmodule_configtool.Properties.Resources.com_Handshake_RTS)
                {
                serialPort.Handshake = Handshake.RequestToSend;
                }
                else
                {
                    serialPort.Handshake = Handshake.None;
                }

                // Open is outside the try, so a port that fails to open throws before the finally
                // runs.
                serialPort.Open();
                try
                {
                             
                    // The log file is reopened and closed for each entry, so every entry is
                    // flushed to disk even if the exchange fails later.
                    StreamWriter sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_com_Opened, gridmodule_configtool.Utilities.Settings.Instance.ComPort));
                    sw.Flush(); sw.Close();

                    serialPort.Write(sendBytes, 0, sendBytes.Length);

                    sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Sent, sendBytes.Length));
                    // Sent bytes are logged as hex text, two characters per byte.
                    sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(sendBytes.ToList()).ToArray()));
                    sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                    sw.Flush(); sw.Close();

                    List<Byte> resultBytes = new List<Byte>();
                    byte[] singleByte = new byte[1];

                    // Waits before the first read so the device can start answering: the given time,
                    // or the serial default response time (5000 ms) for -1.
                    if (timeout != -1)
                    {
                        Thread.Sleep(timeout);
                    }
                    else
                    {
                        Thread.Sleep(gridmodule_configtool.Utilities.Settings.DefaultResponseTime_COM);
                    }

                    // i counts consecutive read timeouts. It is reset after every byte read, so a
                    // slow but steady reply never exhausts it.
                    int i = 0;
                    while (i < numberOfReadTimeouts)
                    {
                        try
                        {
                            while(true)
                            {
                                // Reads one byte and blocks up to ReadTimeout; when nothing
                                // arrives it throws TimeoutException, which is caught below.
                                serialPort.Read(singleByte, 0, 1);

                                resultBytes.Add(singleByte[0]);

                                #region check for raw ending
                                // The end check waits for more than 20 bytes, so a reply of 20
                                // bytes or fewer is never recognised as complete and ends in
                                // TimeoutException.
                                if (resultBytes.Count > 20)
                                {
                                    // The end sequence is expected four bytes before the end: four
                                    // 0x1B bytes, then 0x1A, then three more bytes, with the byte
                                    // before the run not 0x1B. For a 30-byte reply index is 26, so
                                    // bytes 22 to 25 must be 0x1B, byte 26 must be 0x1A and byte
                                    // 21 must not be 0x1B.
                                    int index = resultBytes.Count - 4;

                                    if (resultBytes[index] == 0x1A && resultBytes[index - 1] == 0x1B && resultBytes[index - 2] == 0x1B && resultBytes[index - 3] == 0x1B && resultBytes[index - 4] == 0x1B && resultBytes[index - 5] != 0x1B)
                                    {
                                        serialPort.Close();

                                        sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                                        sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Received, resultBytes.Count));
                                        sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes).ToArray()));
                                        sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                                        sw.Flush(); sw.Close();

                                        // Returning here still runs the finally block below.
                                        return resultBytes.ToArray();
                                    }
                                }
                                #endregion

                                i = 0;
                            }
                        }
                        catch (TimeoutException)
                        {
                            // After the last allowed timeout no extra wait is made; the outer loop
                            // ends and TimeoutException is thrown.
                            i++;
                            if (i < numberOfReadTimeouts)
                            {
                                if (timeout == -1)
                                {
                                    Thread.Sleep(gridmodule_configtool.Utilities.Settings.DefaultResponseTime_COM);
                                }
                                else
                                {
                                    Thread.Sleep(timeout);
                                }
                            }
                        }
                    }
                    serialPort.Close();
                    throw new TimeoutException();
                }
                finally
                {
                    serialPort.Close();
                }


            }
        #endregion

        #region Ethernet functions TCP
        /// <summary>
        /// Connects over TCP to ipAddress on IP_REQUEST_PORT, sends the bytes and collects chunks
        /// until the combined data ends with the end sequence. Each Receive result becomes one list
        /// entry. An entry can be empty, since its buffer is sized by Available at that moment, and
        /// callers skip such entries. Throws TimeoutException when no new data arrives within the
        /// polling window and the end has not been seen. IPAddress.Parse throws FormatException for
        /// a malformed address.
        /// </summary>
        public static List<byte[]> SendReceiveViaEthernetTCP(byte[] sendBytes, string ipAddress, int timeout)
        {
                #region sender
 
                // Falls back to the first adapter when no Ethernet adapter's last unicast address
                // equals IP_Source. If several match, the last one wins. sourceEP is built but
                // never bound; an adapter without unicast addresses gives IPAddress.Any.
                NetworkInterface sourceNetIntf = NetworkInterface.GetAllNetworkInterfaces()[0];
                foreach (NetworkInterface currentSourceNetIntf in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (currentSourceNetIntf.GetIPProperties().UnicastAddresses.Count > 0 && currentSourceNetIntf.NetworkInterfaceType == NetworkInterfaceType.Ethernet && currentSourceNetIntf.GetIPProperties().UnicastAddresses.Last().Address.ToString() == Utilities.Settings.Instance.IP_Source)
                    {
                        sourceNetIntf = currentSourceNetIntf;
                    }
                }

                List<byte[]> resultBytesList = new List<byte[]>();

                IPEndPoint sourceEP = new IPEndPoint(sourceNetIntf.GetIPProperties().UnicastAddresses.Select(a => a.Address).LastOrDefault() ?? IPAddress.Any, IP_REQUEST_PORT);

                // The socket is IPv4 only, so IP_Destination must be an IPv4 address.
                Socket sendingSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    sendingSocket.ReceiveBufferSize = 100000;
                 
                    // Bounds each Receive call. A value of 0, from a settings file without
                    // ConnectionTimeout, means no limit.
                    sendingSocket.ReceiveTimeout = gridmodule_configtool.Utilities.Settings.Instance.ConnectionTimeout;
                    IPEndPoint destEP = new IPEndPoint(IPAddress.Parse(ipAddress), IP_REQUEST_PORT);
                    sendingSocket.Connect(destEP);

                    int recievedBytesAmount = 0;
                    StreamWriter sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(gridmodule_configtool.Properties.Resources.log_msg_eth_Opened);
                    sw.Flush(); sw.Close();

                    sendingSocket.Send(sendBytes);

                    sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Sent, sendBytes.Length));
                    sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(sendBytes.ToList()).ToArray()));
                    sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                    sw.Flush(); sw.Close();

                    // Delay -1 means no wait here, unlike the serial path.
                    if (timeout != -1)
                    {
                        Thread.Sleep(timeout);
                    }

                      
                    do
                    {
        
                        // Reads exactly what is queued at this moment; later bytes arrive in later
                        // chunks.
                        byte[] recievedBytes = new byte[sendingSocket.Available];
                        sendingSocket.Receive(recievedBytes);
                        resultBytesList.Add(recievedBytes);

                        #region check for raw ending
                        // The end is looked for at the end of all chunks received so far, so an end
                        // sequence split across two chunks is detected too. More than 8 bytes so that
                        // index - 5 is not negative.
                        byte[] received = resultBytesList.SelectMany(b => b).ToArray();
                        if (received.Length > 8)
                        {
                            int index = received.Length - 4;

                            if (received[index] == 0x1A && received[index - 1] == 0x1B && received[index - 2] == 0x1B && received[index - 3] == 0x1B && received[index - 4] == 0x1B && received[index - 5] != 0x1B)
                            {
                                sendingSocket.Close();

                                sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                                foreach (byte[] resultBytes in resultBytesList)
                                {
                                    recievedBytesAmount += resultBytes.Count();
                                }
                                sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Received, recievedBytesAmount));
                                foreach (byte[] resultBytes in resultBytesList)
                                {
                                    sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray()));
                                }
                                sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                                sw.Flush(); sw.Close();

                                return resultBytesList;
                            }
                        }
                        #endregion

                        // Polls every 100 ms for up to ConnectionTimeout ms for the next data.
                        // With ConnectionTimeout 3000 that is 30 rounds, about 3 s; values under
                        // 100 give no rounds at all.
                        for (int i = 0; i < gridmodule_configtool.Utilities.Settings.Instance.ConnectionTimeout / 100; i++)
                        {
                            if (sendingSocket.Available > 0)
                            {
                                break;
                            }
                            Thread.Sleep(100);  
                        }
                    } while (sendingSocket.Available != 0);
                        
                    // Reached when the polling window passed with no new data before the end
                    // sequence was seen.
                    sendingSocket.Close();
                    throw new TimeoutException();
                }
                finally
                {
                    sendingSocket.Close();
                }
                #endregion
        }

        /// <summary>
        /// Receive loop for slow replies: waits 1 s after sending, then checks for data once per
        /// second. Until the first data arrives, the end check runs only in the 60th round, about
        /// 60 s after sending. If there is still no data, it polls another ConnectionTimeout ms and
        /// then throws TimeoutException. Unlike SendReceiveViaEthernetTCP, no ReceiveTimeout is set
        /// and only non-empty chunks are stored.
        /// </summary>
        public static List<byte[]> SendReceiveViaEthernetTCP_DelayedRead(byte[] sendBytes, string ipAddress)
        {
            #region sender

            NetworkInterface sourceNetIntf = NetworkInterface.GetAllNetworkInterfaces()[0];
            foreach (NetworkInterface currentSourceNetIntf in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (currentSourceNetIntf.GetIPProperties().UnicastAddresses.Count > 0 && currentSourceNetIntf.NetworkInterfaceType == NetworkInterfaceType.Ethernet && currentSourceNetIntf.GetIPProperties().UnicastAddresses.Last().Address.ToString() == Utilities.Settings.Instance.IP_Source)
                {
                    sourceNetIntf = currentSourceNetIntf;
                }
            }

            List<byte[]> resultBytesList = new List<byte[]>();

            IPEndPoint sourceEP = new IPEndPoint(sourceNetIntf.GetIPProperties().UnicastAddresses.Select(a => a.Address).LastOrDefault() ?? IPAddress.Any, IP_REQUEST_PORT);

            Socket sendingSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                // Receive is only called when Available is above zero, so the missing
                // ReceiveTimeout does not leave it waiting.
                IPEndPoint destEP = new IPEndPoint(IPAddress.Parse(ipAddress), IP_REQUEST_PORT);
                sendingSocket.Connect(destEP);

                int recievedBytesAmount = 0;
                StreamWriter sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                sw.Write(gridmodule_configtool.Properties.Resources.log_msg_eth_Opened);
                sw.Flush(); sw.Close();

                sendingSocket.Send(sendBytes);

                sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Sent, sendBytes.Length));
                sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(sendBytes.ToList()).ToArray()));
                sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush(); sw.Close();

                // Gives the device one second before the first check.
                Thread.Sleep(1000);
                int cycle = 0;

                do
                {
                    if (sendingSocket.Available > 0)
    	            {
                        byte[] recievedBytes = new byte[sendingSocket.Available];
                        sendingSocket.Receive(recievedBytes);
                        resultBytesList.Add(recievedBytes);
                        // Setting cycle to 59 makes the increment below reach 60, so each received
                        // chunk is followed at once by the end check instead of another 1 s sleep.
                        cycle = 59;
                    }
                    cycle++;
                    if (cycle == 60)
                    {
      

                        #region check for raw ending
                        // As in SendReceiveViaEthernetTCP, the end is looked for over all chunks; with
                        // no data at all the check fails and the polling below ends in a timeout.
                        byte[] received = resultBytesList.SelectMany(b => b).ToArray();
                        if (received.Length > 8)
                        {
                            int index = received.Length - 4;

                            if (received[index] == 0x1A && received[index - 1] == 0x1B && received[index - 2] == 0x1B && received[index - 3] == 0x1B && received[index - 4] == 0x1B && received[index - 5] != 0x1B)
                            {
                                sendingSocket.Close();

                                sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                                foreach (byte[] resultBytes in resultBytesList)
                                {
                                    recievedBytesAmount += resultBytes.Count();
                                }
                                sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Received, recievedBytesAmount));
                                foreach (byte[] resultBytes in resultBytesList)
                                {
                                    sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray()));
                                }
                                sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                                sw.Flush(); sw.Close();

                                return resultBytesList;
                            }
                        }
                        #endregion
  
                        // Same polling window as in SendReceiveViaEthernetTCP; data arriving
                        // within it leads through the continue to another read and end check.
                        for (int i = 0; i < gridmodule_configtool.Utilities.Settings.Instance.ConnectionTimeout / 100; i++)
                        {
                            if (sendingSocket.Available > 0)
                            {
                                cycle = 59;
                                break;
                            }
                            Thread.Sleep(100);
                        }
                        if (sendingSocket.Available == 0)
                        {
                            sendingSocket.Close();
                            throw new TimeoutException();
                        }
                        // continue skips the 1 s sleep so the pending data is read right away.
                        continue;
                    }
                    Thread.Sleep(1000);
                } while (true);
            }
            finally
            {
                sendingSocket.Close();
            }
            #endregion
        }

            #region Ethernet 2.0 functions UDP
            /// <summary>
            /// Broadcasts the bytes to the subnet broadcast address of the local Ethernet adapter
            /// whose last unicast address equals ipAddress, which here is a local address. It then
            /// waits timeout ms and reads every datagram already queued. Each datagram becomes one
            /// list entry. When ipAdresses is given, the sender address of each datagram is
            /// appended in the same order, so entry i of both lists belongs together. With no
            /// answers the result is simply empty, without a timeout exception.
            /// </summary>
            public static List<byte[]> SendReceiveViaEthernetUDP(byte[] sendBytes, string ipAddress, int timeout, List<string> ipAdresses)
            {
                #region client
                // Binds local port IP_REQUEST_PORT so that answers sent to it land here; a
                // SocketException follows if another socket already holds the port.
                UdpClient clientSender = new UdpClient(IP_REQUEST_PORT);
                try
                {
                    clientSender.EnableBroadcast = true;

                    // Falls back to the first adapter as the TCP paths do; if the adapter finally
                    // chosen has no unicast address, Last() below throws
                    // InvalidOperationException.
                    NetworkInterface sourceNetIntf = NetworkInterface.GetAllNetworkInterfaces()[0];
                    foreach (NetworkInterface currentsourceNetIntf in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (currentsourceNetIntf.GetIPProperties().UnicastAddresses.Count > 0 && currentsourceNetIntf.NetworkInterfaceType == NetworkInterfaceType.Ethernet && currentsourceNetIntf.GetIPProperties().UnicastAddresses.Last().Address.ToString() == ipAddress)
                        {
                            sourceNetIntf = currentsourceNetIntf;
                        }
                    }

                    IPAddress broadcastAddress = GetBroadcastAddressOfIP(sourceNetIntf.GetIPProperties().UnicastAddresses.Last());
 
                    IPEndPoint endPointBroadcast = new IPEndPoint(broadcastAddress, IP_REQUEST_PORT);
            
                    StreamWriter sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(gridmodule_configtool.Properties.Resources.log_msg_eth_Opened);
                    sw.Flush(); sw.Close();

                    clientSender.Send(sendBytes, sendBytes.Length, endPointBroadcast);

                    sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Sent, sendBytes.Length));
                    sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(sendBytes.ToList()).ToArray()));
                    sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                    sw.Flush(); sw.Close();
            
                    List<byte[]> resultBytesList = new List<byte[]>();

                    IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, IP_REQUEST_PORT);
                    // Delay -1 means no wait, so only datagrams that arrived during sending and
                    // logging are read.
                    if (timeout != -1)
                    {
                        Thread.Sleep(timeout);
                    }

                    // Reading stops as soon as the queue is empty, so answers arriving after that
                    // are not collected.
                    while (clientSender.Available > 0)
                    {
                        #region client receive answer
                        // Receive sets RemoteIpEndPoint to the sender of this datagram.
                        Byte[] receivedBytes = clientSender.Receive(ref RemoteIpEndPoint);
                        resultBytesList.Add(receivedBytes);
                        if (ipAdresses != null)
                        {
                            ipAdresses.Add(RemoteIpEndPoint.Address.ToString());
                        }

                        #endregion client receive answer
                    }
	
                    clientSender.Close();

                    sw = File.AppendText(gridmodule_configtool.Properties.Resources.file_log);
                    int recievedBytesAmount = 0;
                    foreach (byte[] resultBytes in resultBytesList)
                    {
                        recievedBytesAmount += resultBytes.Count();
                    }
                    sw.Write(String.Format(gridmodule_configtool.Properties.Resources.log_msg_Received, recievedBytesAmount));
                    foreach (byte[] resultBytes in resultBytesList)
                    {
                        sw.Write(System.Text.Encoding.ASCII.GetString(SecureASCII(resultBytes.ToList()).ToArray()));
                    }
                    sw.Write(Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                    sw.Flush(); sw.Close();

                    return resultBytesList;
                }
                finally
                {
                    clientSender.Close();
                }

                #endregion client

            }

            public static IPAddress GetBroadcastAddressOfIP(UnicastIPAddressInformation uIPInfo)
            {
                if (uIPInfo.Address == null)
                    throw new SocketException();
                if (uIPInfo.IPv4Mask == null)
                    throw new SocketException();

                byte[] broadcastBytes = uIPInfo.Address.GetAddressBytes();
                for (int i = 0; i < broadcastBytes.Length; i++)
                    broadcastBytes[i] |= (byte)(255 - uIPInfo.IPv4Mask.GetAddressBytes()[i]);

                return new IPAddress(broadcastBytes);
            }
            #endregion
        #endregion

        #region transparent functions
        //convert nibbles(BOM, SOM, data....) into bytes
        public static List<byte> Transparent(List<byte> data)
        {
            // Pairs the digits at positions 0-1, 2-3 and so on; an odd final digit is dropped. Six
            // digits "1B1B01" give the three bytes 0x1B, 0x1B, 0x01.
            List<byte> transparentList = new List<byte>();
            for (int i = 1; i < data.Count; i = i + 2)
            {
                transparentList.Add(Transparent(data[i - 1], data[i]));
            }
            return transparentList;
        }

        /// <summary>
        /// Reads the two ASCII characters as one hex number: '1' and 'B' form "1B", which parses to
        /// 27 (0x1B). Lower-case digits parse too, and any non-hex character makes Convert.ToInt32
        /// throw FormatException.
        /// </summary>
        public static byte Transparent(byte first, byte second)
        {
            byte[] singleFirst = new byte[] { first };
            byte[] singleSecond = new byte[] { second };
            string value = System.Text.Encoding.ASCII.GetString(singleFirst, 0, 1) + System.Text.Encoding.ASCII.GetString(singleSecond, 0, 1);
            return (byte)Convert.ToInt32(value, 16);
        }

        /// <summary>
        /// Inverse of Transparent for one byte: splits it into its upper and lower nibble and turns
        /// each into an upper-case hex digit, upper first. 0x1A gives '1' (49) and 'A' (65).
        /// </summary>
        public static List<byte> SecureASCII(byte transparent)
        {
            byte lowerNibble = (byte)(transparent & 15); //15 = 00001111
            byte upperNibble = (byte)((transparent & 240) >> 4); //240 = 11110000

            List<byte> secureASCII = new List<byte>(new byte[] { SecureASCIINibble(upperNibble), SecureASCIINibble(lowerNibble) } );

            return secureASCII;
        }

        /// <summary>
        /// Expands every byte into two hex characters, so the result is twice as long, and
        /// Transparent applied to it returns the input.
        /// </summary>
        public static List<byte> SecureASCII(List<byte> transparent)
        {
            List<byte> secureASCII = new List<byte>();
            foreach (byte single in transparent)
            {
                secureASCII.AddRange(SecureASCII(single));
            }

            return secureASCII;
        }

        /// <summary>
        /// Maps 0-9 to '0'-'9' (48-57) and 10-15 to 'A'-'F' (65-70); any other value gives 40.
        /// </summary>
        public static byte SecureASCIINibble(byte nibble)
        {
            if (nibble < 10) //number: string("0"....."9") = 48.....57
            {
                nibble = (byte)(nibble + 48);
            }
            else if (nibble >= 10 && nibble <= 15) //charater: string("A".....,"F") = 65....70
            {
                nibble = (byte)(nibble + 65 - 10);
            }
            else
            {
                nibble = 40;
            }
            return nibble;
        }
        #endregion
    }
}
