/*
 * Holds per-connection socket data: receive buffer, endpoint, handle, optional nickname and
 * handshake state.
 */
namespace DallaTix
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    public class ClientInfo
    {
        public byte[] buffer;
        public string NickName { get; set; }
        public EndPoint Id { get; set; }
        public IntPtr handle { get; set; }
        public string Name
        {
            get
            {
                // Without a nickname the name is "Id#handle".
                return string.IsNullOrEmpty(this.NickName) ? string.Format("{0}#{1}", this.Id, this.handle) : this.NickName;
            }
        }

        public bool IsHandShaked { get; set; } 
    }
}
