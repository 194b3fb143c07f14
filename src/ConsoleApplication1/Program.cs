/*
 * Reads an identity record through a native reader library and prints the holder's name and sex to
 * the console. Main opens the port, authenticates and reads the content in that order. If any of
 * those steps does not return 1, it writes that return value to standard error and exits with code
 * 1. Only after all three succeed do GetName and GetSex fetch fields from the library and decode
 * them from GB2312 bytes into strings.
 */
namespace ConsoleApplication1
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;


    class Program
    {
        [DllImport("termb.DLL", EntryPoint = "InitComm", CallingConvention = CallingConvention.StdCall)]
        public static extern int InitComm(int iPort);

        [DllImport("termb.DLL", EntryPoint = "CloseComm", CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseComm();

        [DllImport("termb.DLL", EntryPoint = "Authenticate", CallingConvention = CallingConvention.StdCall)]
        public static extern int Authenticate();

        [DllImport("termb.DLL", EntryPoint = "Read_Content", CallingConvention = CallingConvention.StdCall)]
        public static extern int Read_Content(int iActive);

        /// <summary>
        /// The library fills the byte buffer with encoded text, and its return value is what the
        /// callers use as the count of valid bytes.
        /// </summary>
        [DllImport("termb.DLL", EntryPoint = "GetPeopleName", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleName(byte[] buf, int iLen);

        [DllImport("termb.DLL", EntryPoint = "GetPeopleSex", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleSex(byte[] buf, int iLen);

        /// <summary>
        /// These overloads take a StringBuilder, which the marshaler passes to the native side as a
        /// writable character buffer.
        /// </summary>
        [DllImport("termb.DLL", EntryPoint = "GetPeopleNation", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleNation(StringBuilder buf, int iLen);

        [DllImport("termb.DLL", EntryPoint = "GetPeopleBirthday", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleBirthday(StringBuilder buf, int iLen);

        [DllImport("termb.DLL", EntryPoint = "GetPeopleAddress", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleAddress(StringBuilder buf, int iLen);

        [DllImport("termb.DLL", EntryPoint = "GetStartDate", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetStartDate(StringBuilder buf, int iLen);

        [DllImport("termb.DLL", EntryPoint = "GetEndDate", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetEndDate(StringBuilder buf, int iLen);


        /// <summary>
        /// Fetches the name into a 100-byte buffer and decodes only the first ret bytes, so ret
        /// must lie between 0 and 100. Sizing the char array with GetCharCount before GetChars
        /// handles double-byte characters, which yield fewer chars than bytes: 4 bytes holding two
        /// double-byte characters give 2 chars.
        /// </summary>
        static string GetName()
        {
            byte[] name = new byte[100];

            int ret = GetPeopleName(name, 100);

            Encoding gb2312 = Encoding.GetEncoding("gb2312");

            char[] mybuffname = new char[gb2312.GetCharCount(name, 0, ret)];

            gb2312.GetChars(name, 0, ret, mybuffname, 0);
            return new string(mybuffname);
        }

        /// <summary>
        /// Works the same way as GetName, but for the sex field.
        /// </summary>
        static string GetSex()
        {
            byte[] sex = new byte[100];

            int ret = GetPeopleSex(sex, 100);

            Encoding gb2312 = Encoding.GetEncoding("gb2312");

            char[] mybuffsex = new char[gb2312.GetCharCount(sex, 0, ret)];

            gb2312.GetChars(sex, 0, ret, mybuffsex, 0);
            return new string(mybuffsex);
        }




        static void Main(string[] args)
        {
            int ret;

            // Port 1 is passed straight to the library, and here a return of 1 means success, as
            // it does for the two calls that follow.
            ret = InitComm(1);
            if (ret != 1)
            {
                Console.Error.WriteLine("InitComm failed: " + ret);
                Environment.Exit(1);
            }

            ret = Authenticate();
            if (ret != 1)
            {
                Console.Error.WriteLine("Authenticate failed: " + ret);
                Environment.Exit(1);
            }

            // The field getters read whatever this call loaded, so it must run before them.
            ret = Read_Content(1);
            if (ret != 1)
            {
                Console.Error.WriteLine("Read_Content failed: " + ret);
                Environment.Exit(1);
            }

            string strContent = GetName();
            Console.WriteLine(strContent);

            strContent = GetSex();
            Console.WriteLine(strContent);

        }
    }
}
