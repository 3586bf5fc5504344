/*
 * Stands in for the Unity engine's SystemInfo: facts about this machine. deviceUniqueIdentifier is
 * a hex SHA-1 of the machine and user names, so it stays the same on one machine.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _id;

        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_id == null)
                {
                    byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    _id = Convert.ToHexString(h).ToLowerInvariant();
                }
                return _id;
            }
        }
    }
}
