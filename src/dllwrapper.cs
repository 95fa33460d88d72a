/*
 * Loads a native library whose path is derived from the running executable and exposes four of its
 * exports as managed calls. The constructor swaps "pv" for "pw" and "exe" for "dll" in that path,
 * loads it, and binds each export to a cdecl delegate. The wrapper methods forward to those
 * delegates, and the finalizer frees the module. If loading fails, the delegate fields stay null.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.InteropServices;

namespace GpuBasedCustomEffect
{
    class dllwrapper
    {
        [DllImport("kernel32")]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32")]
        internal static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32")]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Zero means nothing was loaded, which tells the finalizer to skip FreeLibrary.
        /// </summary>
        private IntPtr hModule = IntPtr.Zero;

        /// <summary>
        /// The cdecl convention has to match how the exports were built, or the stack is left
        /// unbalanced after each call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float DLL_COMMAND3(int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float DLL_COMMAND4(int value);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate float DLL_COMMAND5(int value);

        /// <summary>
        /// The pointer is passed straight through; no marshalling is done on the data it addresses.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DLL_COMMAND6(int x, int y, IntPtr data);

        private DLL_COMMAND3 mcafunc3;
        private DLL_COMMAND4 mcafunc4;
        private DLL_COMMAND5 mcafunc5;
        private DLL_COMMAND6 mcafunc6;

        public dllwrapper()
        {
            // Element 0 is the program as it was started, which can be a bare name rather than a
            // full path.
            string[] cmds = Environment.GetCommandLineArgs();
            string fullExeFilename = cmds[0];

            //pvstor32.exe -> pwstor32.dll
            //pvstor.exe   -> pwstor.dll


            int index;
            if (fullExeFilename != null)
            {
                // The last "pv" anywhere in the path is swapped, case-insensitively, also at index
                // 0 when the exe is started by its bare name. Example: "C:\app\pvstor32.exe"
                // becomes "C:\app\pwstor32.dll".
                index = fullExeFilename.ToLower().LastIndexOf("pv");
                if (index >= 0)
                {
                    fullExeFilename = fullExeFilename.Remove(index, 2);
                    fullExeFilename = fullExeFilename.Insert(index, "pw");                    
                    // The search covers the whole path after the swap, so the match is normally
                    // the file extension.
                    index = fullExeFilename.ToLower().LastIndexOf("exe");
                    if (index >= 0)
                    {
                        fullExeFilename = fullExeFilename.Remove(index, 3);
                        fullExeFilename = fullExeFilename.Insert(index, "dll");
                    }
                }
            }

            // If no "pv" was found, the executable's own path is passed here unchanged.
            hModule = LoadLibrary(fullExeFilename);
            if (hModule != IntPtr.Zero)
            {
                // A missing export gives a zero pointer, which GetDelegateForFunctionPointer
                // rejects with an exception, so all four names must be exported.
                IntPtr farptr = GetProcAddress(hModule, "mcafunc3");
                mcafunc3 = (DLL_COMMAND3)Marshal.GetDelegateForFunctionPointer(
                    farptr, typeof(DLL_COMMAND3));

                farptr = GetProcAddress(hModule, "mcafunc4");
                mcafunc4 = (DLL_COMMAND4)Marshal.GetDelegateForFunctionPointer(
                    farptr, typeof(DLL_COMMAND4));

                farptr = GetProcAddress(hModule, "mcafunc5");
                mcafunc5 = (DLL_COMMAND5)Marshal.GetDelegateForFunctionPointer(
                    farptr, typeof(DLL_COMMAND5));

                farptr = GetProcAddress(hModule, "mcafunc6");
                mcafunc6 = (DLL_COMMAND6)Marshal.GetDelegateForFunctionPointer(
                    farptr, typeof(DLL_COMMAND6));
            }
        }

        public float wrapper_mcafunc3(int value)
        {
            return mcafunc3(value);
        }


        public float wrapper_mcafunc4(int value)
        {
            return mcafunc4(value);
        }

        public float wrapper_mcafunc5(int value)
        {
            return mcafunc5(value);
        }

        public void wrapper_mcafunc6(int x, int y, IntPtr data)
        {
            mcafunc6(x, y, data);
        }

        /// <summary>
        /// Runs on the finalizer thread once the wrapper is collected. Delegates bound to this
        /// module must not be called after that.
        /// </summary>
        ~dllwrapper()
        {
            if (hModule != IntPtr.Zero)
            {
                FreeLibrary(hModule);
            }

        }




    }
}
