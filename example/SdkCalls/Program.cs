// The SDK's example: makes calls through the SDK's business classes against the server at
// DORVINIX_API_BASE and prints each result event and what the class then holds. Calls follow one
// another in one run, e.g. `login buyer1 test1234 follow 30003 followed`; a word in brackets may follow
// its call's arguments. The isolated storage settings are saved at the end of a run.
using System;
using System.Linq;

namespace DorviNix.SdkCalls
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: SdkCalls CALL [ARGS] [CALL [ARGS] ...]; calls:");
                foreach (var call in SdkCall.Table)
                {
                    Console.WriteLine("  " + call.Key + " " + call.Value.Key);
                }
                return 2;
            }
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DORVINIX_API_BASE")))
            {
                Environment.SetEnvironmentVariable("DORVINIX_API_BASE", "http://127.0.0.1:8600");
            }
            SdkCall.SetUp();
            for (int i = 0; i < args.Length;)
            {
                string name = args[i++];
                if (!SdkCall.Table.ContainsKey(name))
                {
                    Console.WriteLine("unknown call: " + name);
                    return 2;
                }
                string[] words = SdkCall.Table[name].Key.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int count = words.Count(w => !w.StartsWith("["));
                if (i + count > args.Length)
                {
                    Console.WriteLine(name + " needs " + SdkCall.Table[name].Key);
                    return 2;
                }
                string[] callArgs = args.Skip(i).Take(count).ToArray();
                i += count;
                if (words.Length > count && i < args.Length && words[count] == "[" + args[i] + "]")
                {
                    callArgs = callArgs.Append(args[i++]).ToArray();
                }
                SdkCall.Print(Console.Out, name, SdkCall.Run(name, callArgs));
            }
            System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
            return 0;
        }
    }
}
