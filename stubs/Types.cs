// Stand-in for the host's types: MFC, ATL, OLE, Win32 and BCGControlBar. Each is laid out as the 32-bit build
// has it where src/Module1.cs reads a byte offset, and holds only the fields the stand-in itself needs.
using System;
using System.Runtime.InteropServices;

// Win32 and OLE.
[StructLayout(LayoutKind.Sequential)]
internal struct tagRECT { public int left, top, right, bottom; }

[StructLayout(LayoutKind.Explicit, Size = 28)]
internal struct tagMSG
{
    [FieldOffset(0)] public int hwnd;
    [FieldOffset(4)] public uint message;
    [FieldOffset(8)] public uint wParam;
    [FieldOffset(12)] public int lParam;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct tagCREATESTRUCTW { }

// vt at 0 (8 is VT_BSTR), the BSTR at 8.
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct tagVARIANT
{
    [FieldOffset(0)] public short vt;
    [FieldOffset(8)] public int bstrVal;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _variant_t { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct COleVariant { }

// MFC. Every CWnd keeps its window handle at 32.
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CObject { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CDumpContext { }

[StructLayout(LayoutKind.Sequential)]
internal struct CRuntimeClass { public int m_lpszClassName, m_nObjectSize; }

// The mode at 24 (bit 0: loading), then the stand-in's buffer: the next byte and the end.
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal struct CArchive
{
    [FieldOffset(24)] public int m_nMode;
    [FieldOffset(28)] public int m_lpBufCur;
    [FieldOffset(32)] public int m_lpBufMax;
}

[StructLayout(LayoutKind.Sequential)]
internal struct CDataExchange { public int m_bSaveAndValidate, m_pDlgWnd; }

// The stand-in DC keeps the last rectangle it filled and its colour.
[StructLayout(LayoutKind.Sequential)]
internal struct CDC { public tagRECT m_rectFilled; public uint m_crFilled; }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CRect { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CWnd { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CDialog { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CListCtrl { }

internal struct __POSITION { }

internal unsafe struct AFX_MSGMAP_ENTRY
{
    public uint nMessage, nCode, nID, nSig;
    public void* pfn;
}

internal unsafe struct AFX_MSGMAP { public AFX_MSGMAP_ENTRY* lpEntries; }

// CList: head 4, tail 8, count 12, free list 16, blocks 20; a node: next 0, previous 4, data 8. CGridRowList
// holds CBCGPGridRow pointers, CStringTList strings; o and fe hold 4-byte elements that need no teardown.
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CGridRowList { [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { } }

[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct o { [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { } }

[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CStringTList { [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { } }

[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct fe { [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct CNode { } }

// BCGControlBar. A dialog's first member starts at 484, a button's subclass fields at 1952; the grid's row
// heights lie at 1504, 1508, 2720 and 2724 with the flag at 2672.
[StructLayout(LayoutKind.Sequential, Size = 484)]
internal struct CBCGPDialog { }

[StructLayout(LayoutKind.Sequential, Size = 484)]
internal struct CBCGPProgressDlg { }

[StructLayout(LayoutKind.Sequential, Size = 1952)]
internal struct CBCGPButton { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CBCGPEdit { }

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CBCGPListCtrl { }

[StructLayout(LayoutKind.Sequential, Size = 2728)]
internal struct CBCGPGridCtrl { }

[StructLayout(LayoutKind.Sequential, Size = 2728)]
internal struct CBCGPReportCtrl { }

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CBCGPGridRow { }

[StructLayout(LayoutKind.Explicit, Size = 20)]
internal struct CBCGPGridItem { [FieldOffset(4)] public tagVARIANT m_varValue; }

// MFC's exceptions, thrown as managed exceptions.
internal class CException : Exception { }

internal sealed class CArchiveException : CException { public int m_cause; }

internal sealed class COleException : CException { public int m_sc; }

internal sealed class CMemoryException : CException { }

internal sealed class CInvalidArgException : CException { }

namespace ATL
{
    // A BSTR: a 4-byte pointer to characters with their byte length in the 4 bytes before them.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CComBSTR { }

    [StructLayout(LayoutKind.Explicit, Size = 16)]
    internal struct COleDateTime
    {
        [FieldOffset(0)] public double m_dt;
        [FieldOffset(8)] public int m_status;
    }

    // CStringT and CSimpleStringT: a 4-byte pointer to characters that the string owns.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CStringT { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CSimpleStringT { }
}
