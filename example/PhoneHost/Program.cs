// The host example: the phone's part. It starts the app on its start page, then reads one action
// per line from standard input (tap NAME, type NAME TEXT, select NAME INDEX, scroll NAME,
// pull NAME top|bottom, back, answer ok|cancel, show, deactivate, activate preserved|tombstoned,
// quit; NAME may be LIST/INDEX or LIST/INDEX/NAME, a list's row or an element inside it) and prints
// what the app shows.
using System;

namespace DorviNix.PhoneHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DORVINIX_API_BASE")))
            {
                Environment.SetEnvironmentVariable("DORVINIX_API_BASE", "http://127.0.0.1:8600");
            }
            Phone phone = Phone.Start(Console.Out);
            Console.WriteLine("started on " + phone.Page.GetType().Name);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!phone.Do(line))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] " + e.Message);
                }
            }
            Console.WriteLine("app ended");
            return 0;
        }
    }
}
