using System;
using System.Runtime.InteropServices;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// Checks a file's Authenticode signature with WinVerifyTrust.
    /// </summary>
    public static class Authenticode
    {
        /// <summary>
        /// WINTRUST_ACTION_GENERIC_VERIFY_V2: the Authenticode policy.
        /// </summary>
        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public uint StructSize;
            public string FilePath;
            public IntPtr File;
            public IntPtr KnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public uint StructSize;
            public IntPtr PolicyCallbackData;
            public IntPtr SIPClientData;
            public UiChoice UIChoice;
            public RevocationCheckFlags RevocationChecks;
            public UnionChoice UnionChoice;
            public IntPtr FileInfo;
            public StateAction StateAction;
            public IntPtr StateData;
            public IntPtr URLReference;
            public TrustProviderFlags ProvFlags;
            public UIContext UIContext;
            public IntPtr SignatureSettings;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid actionId, ref WinTrustData data);

        /// <summary>
        /// True only when the file carries a valid signature from a trusted publisher. A missing,
        /// unsigned or altered file gives false, and so does a system without WinVerifyTrust (as
        /// under Mono): the update is then refused, never let through unchecked.
        /// </summary>
        public static bool IsTrusted(string path)
        {
            WinTrustFileInfo fileInfo = new WinTrustFileInfo
            {
                StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)),
                FilePath = path
            };
            IntPtr fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                WinTrustData data = new WinTrustData
                {
                    StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData)),
                    UIChoice = UiChoice.NoUI,
                    RevocationChecks = RevocationCheckFlags.None,
                    UnionChoice = UnionChoice.File,
                    FileInfo = fileInfoPtr,
                    StateAction = StateAction.Verify,
                    UIContext = UIContext.Execute
                };

                int result = WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, ref data);

                // Verify leaves state behind that only a Close call frees.
                data.StateAction = StateAction.Close;
                WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, ref data);

                return result == 0;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return false;
            }
            finally
            {
                Marshal.DestroyStructure(fileInfoPtr, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(fileInfoPtr);
            }
        }
    }
}
