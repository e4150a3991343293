using System;
using DeviceIDCommon;

namespace DeviceIdExample
{
    /// <summary>
    /// Derives this machine's device id, writes it to the registry and prints what DeviceId reports.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            DeviceId id = new DeviceId();
            Console.WriteLine("DeviceIdHashed: {0}", id.DeviceIdHashed);
            Console.WriteLine("IsRegSet: {0}", id.IsRegSet);
            Console.WriteLine("ErrMsg: {0}", string.Join("; ", id.ErrMsg));
            Console.WriteLine("WarnMsg: {0}", string.Join("; ", id.WarnMsg));
        }
    }
}
