/*
 * Plain data holder pairing a gateway name with an IP address.
 */
using System.Security.Cryptography;

namespace DallaTix
{
    public class Gateway
    {
        public string name;
        public string ip;
    }
}
