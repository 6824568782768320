using System.Runtime.InteropServices;

// The program's own classes, each as large as the offsets its code touches imply: a dialog ends with the
// control bound last (a 1952-byte CBCGPButton, a 1960-byte CButtonFullColour, a 1984-byte step as between
// the About box's members, else a 36-byte CWnd).
[StructLayout(LayoutKind.Sequential, Size = 18456 + 36)]
internal struct CDlg365Filters { }

[StructLayout(LayoutKind.Sequential, Size = 4456 + 1984)]
internal struct CDlgAbout365 { }

[StructLayout(LayoutKind.Sequential, Size = 12328 + 1952)]
internal struct CDlgMailBoxSelection { }

[StructLayout(LayoutKind.Sequential, Size = 4424 + 1952)]
internal struct CDlgNewRegistrationURL { }

[StructLayout(LayoutKind.Sequential, Size = 608)]
internal struct CDlgPleaseWaitDlg { }

[StructLayout(LayoutKind.Sequential, Size = 65624 + 1960)]
internal struct CDlgPstTo365Migration { }

// The migration dialog's address at 4536, the flags at 4540 and 4541.
[StructLayout(LayoutKind.Sequential, Size = 4544)]
internal struct CDlgPstTo365WelcomeScreen { }

[StructLayout(LayoutKind.Sequential, Size = 4952 + 36)]
internal struct CDlgRecoveryProgress { }

[StructLayout(LayoutKind.Sequential, Size = 484)]
internal struct CDlgSaveAs { }

// CBCGPButton's 1952 bytes, then the colours at 1952 and 1956.
[StructLayout(LayoutKind.Sequential, Size = 1960)]
internal struct CButtonFullColour { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CBCGPEditEx { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CBCGPEditEx1 { }

[StructLayout(LayoutKind.Sequential, Size = 484)]
internal struct CBCGPProgressDlgEx { }

[StructLayout(LayoutKind.Sequential, Size = 2728)]
internal struct CBCGPGridCtrlFilter1 { }

[StructLayout(LayoutKind.Sequential, Size = 2728)]
internal struct CBCGPGridCtrlEX { }

[StructLayout(LayoutKind.Sequential, Size = 2728)]
internal struct CBCGPReportCtrlEX { }

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct CBCGPGridItemExCombo { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CBCGPListCtrlEx { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CExplorer1 { }

// A string at 8.
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct ST_IMAP_INFO { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct Crc32 { }

// gcroot<CCommonAsposeManager>: a 4-byte GCHandle.
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct gcroot { }

internal sealed class CCommonAsposeManager { }
