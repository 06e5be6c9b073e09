// The host program's part, which can't be had here: each argument NAME or NAME=FLAGS is one call
// through Extensions.Ext, printed as NAME: Res=<Res> Value=<Value>.
using System;
using System.IO;
using System.Text;
using ILVSLib;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IExtensionServices ext = Extensions.Extensions.Ext;
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=', 2);
                ExtensionOpResult result = ext.Call(Enum.Parse<extCall>(parts[0]), parts.Length > 1 ? parts[1] : null);
                object value = result.Value is MemoryStream stream ? Encoding.UTF8.GetString(stream.ToArray()) : result.Value;
                Console.WriteLine(parts[0] + ": Res=" + result.Res + " Value=" + value);
            }
        }
    }
}
