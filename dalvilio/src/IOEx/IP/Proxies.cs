using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace dalvilio.IOEx.IP {

    public class Proxies {

        public static bool UnsetProxy() {
            return SetProxy(null, null);
        }

        public static bool SetProxy(string strProxy) {
            return SetProxy(strProxy, null);
        }

        public static bool SetProxy(string strProxy, string exceptions) {
            InternetPerConnOptionList List;

            // If the string is empty, we' clear all proxy settings
            // else we set our proxy
            List = new InternetPerConnOptionList();
            // 1 option clears to a direct connection, 2 adds the proxy server, and 3 adds the
            // bypass list. Exceptions are ignored when strProxy is null or empty.
            int n = string.IsNullOrEmpty(strProxy)
                ? 1
                : (string.IsNullOrEmpty(exceptions)
                    ? 2
                    : 3);
            InternetConnectionOption[] Options = new InternetConnectionOption[n];

            // Set flags
            Options[0].m_Option = PerConnOption.INTERNET_PER_CONN_FLAGS;
            // Direct is always set. The proxy flag is added only when a server is given.
            Options[0].m_Value.m_Int = (n < 2) ? (int)PerConnFlags.PROXY_TYPE_DIRECT : (int)(PerConnFlags.PROXY_TYPE_DIRECT | PerConnFlags.PROXY_TYPE_PROXY);
            if (n > 1) {
                // Set proxy name
                Options[1].m_Option = PerConnOption.INTERNET_PER_CONN_PROXY_SERVER;
                Options[1].m_Value.m_StringPtr = Marshal.StringToHGlobalAuto(strProxy);
                if (n > 2) {
                    // Set proxy exceptions
                    Options[2].m_Option = PerConnOption.INTERNET_PER_CONN_PROXY_BYPASS;
                    Options[2].m_Value.m_StringPtr = Marshal.StringToHGlobalAuto(exceptions);
                }
            }

            // Allocate a block of memory of the options and copy them to it
            List.dwSize = Marshal.SizeOf(List);
            List.szConnection = IntPtr.Zero; // LAN;
            List.dwOptionCount = Options.Length;
            List.dwOptionError = 0;

            var optSize = Marshal.SizeOf(typeof(InternetConnectionOption));

            // Make a pointer out of all that ...
            IntPtr ipcoAddr = Marshal.AllocCoTaskMem(optSize * Options.Length);

            // Copy the array over into that spot in memory ...
            for (int i = 0; i < Options.Length; ++i) {
                // Offsets are computed in 64 bits so the address also holds in a 64-bit process.
                IntPtr ipcoAddress = new IntPtr(ipcoAddr.ToInt64() + (i * optSize));
                Marshal.StructureToPtr(Options[i], ipcoAddress, false);
            }

            List.options = ipcoAddr;

            IntPtr ilcoAddr = Marshal.AllocCoTaskMem(List.dwSize);
            Marshal.StructureToPtr(List, ilcoAddr, false);

            // and then make a pointer out of that.
            int returnValue = NativeMethods.InternetSetOption(IntPtr.Zero, InternetOption.InternetOptionPerConnectionOption, ilcoAddr, List.dwSize) ? -1 : 0;
            // The call returned false, so it is replaced by the Win32 error. If that error is 0,
            // the method returns false without throwing.
            if (returnValue == 0) returnValue = Marshal.GetLastWin32Error();

            // Free the allocated memory
            Marshal.FreeCoTaskMem(ipcoAddr);
            // Both blocks are freed before any throw below.
            Marshal.FreeCoTaskMem(ilcoAddr);

            if (returnValue > 0) {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            // True only when InternetSetOption succeeded.
            return (returnValue < 0);
        }
    }
}
