/*
 * Carries one socket message: text, sending client, time and login flag.
 */
namespace DallaTix
{
    using System;

    public class SocketMessage
    {
        public bool isLoginMessage { get; set; }

        public ClientInfo Client { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }
    }
}
