/*
 * Glue routines for a set of MFC and BCGP dialogs, grid and list controls, plus small helpers for
 * CRC, COM strings, variants, GC handles and raw archive serialization. Most routines take the
 * object as a raw pointer and reach members at fixed byte offsets; the word at offset 32 of a
 * window object is the handle passed to the Win32 calls. The dialog handlers come in groups: DDX
 * routines bind control IDs to member controls, key filters swallow Enter and Escape, and
 * check-state handlers enable or disable dependent controls by ID. Some handlers call others to
 * refresh state, such as avq calling avv and azo and azp calling azi. The three list RemoveAll
 * routines, FreeNode and Find share one layout: the head node at offset 4, the count at 12, the
 * free list at 16 and the block chain at 20.
 */
using ATL;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    internal static void atq(CObject* p, CDumpContext* dc)
    {
    }

    internal static void atr(CObject* p)
    {
    }

    internal static void ats(CObject* p, CArchive* ar)
    {
    }

    internal static void att(void* p)
    {
        delete(p);
    }

    internal static void atu(CObject* p)
    {
    }

    /// <summary>
    /// Zeroes the single 32-bit word that holds the checksum state, so a new object starts from 0
    /// until SetValue replaces it.
    /// </summary>
    internal static Crc32* Constructor(Crc32* p)
    {
        *(int*)p = 0;
        return p;
    }

    internal static void atw(Crc32* p)
    {
    }

    /// <summary>
    /// Stores the checksum bit for bit in the same word; for example 0xFFFFFFFF is stored as the
    /// int -1 and reads back unchanged as a uint.
    /// </summary>
    internal static void SetValue(Crc32* p, uint crc)
    {
        *(int*)p = (int)crc;
    }

    internal static void aue(CButtonFullColour* p)
    {
        // Passes the object on as its button base; no other cleanup is done here.
        bns((CBCGPButton*)p);
    }

    internal static void aug(CButtonFullColour* p, CDC* pDC, CRect* rectClient, uint uiState)
    {
    }

    /// <summary>
    /// Picks one of two 32-bit values held by the button and hands it to bnh with the DC and
    /// rectangle. The value at offset 1956 is used when bng returns nonzero, otherwise the one at
    /// 1952.
    /// </summary>
    internal static void auh(CButtonFullColour* p, CDC* pDC, CRect* rectClient)
    {
        if (Module1.bng((CBCGPButton*)p) != 0)
        {
            Module1.bnh(pDC, (tagRECT*)rectClient, (uint)(*(int*)((byte*)p + 1956)));
        }
        else
        {
            Module1.bnh(pDC, (tagRECT*)rectClient, (uint)(*(int*)((byte*)p + 1952)));
        }
    }

    internal static void auj(CWnd* p, CDataExchange* pDX)
    {
    }

    internal static void auk(CWnd* p)
    {
        // Passing 0 disables the window whose handle sits at offset 32; aul below passes 1 to
        // enable it again.
        EnableWindow(*(int*)((byte*)p + 32), 0);
    }

    internal static void aul(CWnd* p)
    {
        EnableWindow(*(int*)((byte*)p + 32), 1);
    }

    internal static CRuntimeClass* aut()
    {
        return Module1.boe();
    }

    internal static void auz(CBCGPEditEx* p)
    {
        Module1.bpz((CBCGPEdit*)p);
    }

    /// <summary>
    /// Binds each dialog control ID to the member control at the given offset. DDX_Control attaches
    /// the dialog's existing child window to that member, so every ID must exist in the dialog
    /// template and each member offset must be a CWnd-derived object.
    /// </summary>
    internal static void avd(CDlg365Filters* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1011, (CWnd*)((byte*)p + 6760));
        Module1.DDX_Control(pDX, 1013, (CWnd*)((byte*)p + 6988));
        Module1.DDX_Control(pDX, 1014, (CWnd*)((byte*)p + 7104));
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 7376));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 9336));
        Module1.DDX_Control(pDX, 1, (CWnd*)((byte*)p + 11296));
        Module1.DDX_Control(pDX, 2, (CWnd*)((byte*)p + 13256));
        Module1.DDX_Control(pDX, 1044, (CWnd*)((byte*)p + 15216));
        Module1.DDX_Control(pDX, 1045, (CWnd*)((byte*)p + 17172));
        Module1.DDX_Control(pDX, 1003, (CWnd*)((byte*)p + 17288));
        Module1.DDX_Control(pDX, 1055, (CWnd*)((byte*)p + 18456));
    }

    internal static AFX_MSGMAP* ave(CDlg365Filters* p)
    {
        return Module1.avf();
    }

    internal static void avm(CBCGPProgressDlgEx* p)
    {
        Module1.boo((CBCGPProgressDlg*)p);
    }

    internal static void avo(CDlg365Filters* p)
    {
        // Sends message 240 to control 1012 and treats a nonzero reply as on. Controls 1013 and
        // 1014 follow that state: both enabled when on, both disabled when off.
        if (SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1012) + 32), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1013), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1014), 1);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1013), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1014), 0);
        }
    }

    internal static void avp(CDlg365Filters* p)
    {
        // Same pattern as avo, with control 1015 as the source and the six controls 1016 through
        // 1021 as dependents.
        if (SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1015) + 32), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1016), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1017), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1018), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1019), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1020), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1021), 1);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1016), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1017), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1018), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1019), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1020), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1021), 0);
        }
    }

    internal static void avq(CDlg365Filters* p)
    {
        // When control 1033 replies nonzero, 1034 and 1060 are enabled, then avv runs so 1034 is
        // brought back in line with 1060. When it replies zero, both are disabled and avv is not
        // called.
        if (SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1033) + 32), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1034), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1060), 1);
            // This call must come after 1034 is enabled, because avv may disable 1034 again when
            // 1060 replies nonzero; reversing the order would leave 1034 enabled regardless of
            // 1060.
            Module1.avv(p);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1034), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1060), 0);
        }
    }

    internal static void avr(CDlg365Filters* p)
    {
        Module1.boi((CDialog*)p);
    }

    internal static void avv(CDlg365Filters* p)
    {
        // Inverse link: 1034 is disabled when control 1060 replies nonzero and enabled when it
        // replies zero.
        if (SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1060) + 32), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1034), 0);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1034), 1);
        }
    }

    internal static void Destructor(CComBSTR* p)
    {
        // The first word holds the string; SysFreeString accepts a null string, so an empty
        // CComBSTR passes through without effect.
        SysFreeString(*(int*)p);
    }

    /// <summary>
    /// Returns false unless the status word at offset 8 is 0 in both dates. Only then are the two
    /// stored doubles compared, after each is mapped to a value that orders linearly.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool OperatorGreater(COleDateTime* p, COleDateTime* date)
    {
        if (*(int*)((byte*)p + 8) == 0 && 0 == *(int*)((byte*)date + 8))
        {
            double left = *(double*)p;
            double leftValue;
            // Values above the small negative threshold are compared as stored. Values at or below
            // it are mirrored around their ceiling: ceiling minus (value minus ceiling), which
            // equals 2*ceiling - value.
            if (left > -5.7870370370370373E-06)
            {
                leftValue = left;
            }
            else
            {
                double leftCeiling = Math.Ceiling(left);
                // Example: -1.25 has ceiling -1 and maps to -1 - (-0.25) = -0.75, while -1.75 maps
                // to -0.25. So -1.75 compares greater than -1.25, because the fraction of a
                // negative stored value counts forward from its day.
                leftValue = leftCeiling - (left - leftCeiling);
            }
            double right = *(double*)date;
            double rightValue;
            if (right > -5.7870370370370373E-06)
            {
                rightValue = right;
            }
            else
            {
                double rightCeiling = Math.Ceiling(right);
                rightValue = rightCeiling - (right - rightCeiling);
            }
            // Strict comparison: equal mapped values give false, as do the status cases rejected
            // above.
            return leftValue > rightValue;
        }
        return false;
    }

    [SecuritySafeCritical]
    internal static CCommonAsposeManager OperatorConvert(gcroot* p)
    {
        // The slot holds a GCHandle from the constructor cast to 32 bits. After the destructor zeroes it, this cast
        // throws instead of returning null.
        IntPtr value = new IntPtr(*(int*)p);
        GCHandle handle = (GCHandle)value;
        return (CCommonAsposeManager)handle.Target;
    }

    internal static gcroot* Constructor(gcroot* p, CCommonAsposeManager t)
    {
        // Allocates a normal handle that keeps the manager alive until the destructor frees it. Each call
        // needs exactly one matching destructor.
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)p = (int)value.ToPointer();
        return p;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void Destructor(gcroot* p)
    {
        IntPtr value = new IntPtr(*(int*)p);
        GCHandle handle = (GCHandle)value;
        // Frees the handle and zeroes the slot, so a later OperatorConvert or OperatorArrow cannot reach a
        // stale target.
        handle.Free();
        *(int*)p = 0;
    }

    /// <summary>
    /// Reads the slot exactly as OperatorConvert does, so the same rule about a zeroed slot after
    /// the destructor applies here.
    /// </summary>
    [SecuritySafeCritical]
    internal static CCommonAsposeManager OperatorArrow(gcroot* p)
    {
        IntPtr value = new IntPtr(*(int*)p);
        GCHandle handle = (GCHandle)value;
        return (CCommonAsposeManager)handle.Target;
    }

    internal static void Destructor(_variant_t* p)
    {
        // VariantClear releases whatever the variant holds and leaves it marked empty.
        VariantClear((tagVARIANT*)p);
    }

    internal static void Destructor(COleVariant* p)
    {
        VariantClear((tagVARIANT*)p);
    }

    /// <summary>
    /// Zeroes the leading 16-bit type field before assigning, so OperatorAssign sees a defined
    /// empty variant rather than uninitialized memory.
    /// </summary>
    internal static COleVariant* Constructor(COleVariant* p, char* lpszSrc)
    {
        *(short*)p = 0;
        Module1.OperatorAssign(p, lpszSrc);
        return p;
    }

    /// <summary>
    /// Moves the array of row pointers to or from the archive as raw 4-byte values; no row object
    /// is written or rebuilt. The direction and the chunked transfer are the same in all three
    /// SerializeElements routines.
    /// </summary>
    internal static void SerializeElements(CArchive* ar, CBCGPGridRow** pElements, int nCount)
    {
        // A null array is allowed only with a zero count; any other count with null throws before
        // the archive is touched.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        // Bit 1 of the word at offset 24 of the archive selects the direction: clear means write,
        // set means read.
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CBCGPGridRow** current = pElements;
            // Casting the count to uint means a zero count skips the loop. A negative count would
            // become a very large uint.
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    // Caps each transfer at 536870911 elements: times 4 that is 2147483644 bytes,
                    // which stays below 2^31, so the size passed to Write never overflows a signed
                    // 32-bit length.
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    // Example: 600000000 elements go out as one chunk of 536870911 (2147483644
                    // bytes) and a second of 63129089 (252516356 bytes).
                    Module1.Write(ar, current, chunk * 4U);
                    remaining -= chunk;
                    // Advances by bytes, not elements, so the next chunk starts right after the
                    // last written pointer.
                    current = (CBCGPGridRow**)((byte*)current + chunk * 4U);
                }
                while (remaining > 0U);
            }
        }
        else
        {
            uint remaining = (uint)nCount;
            CBCGPGridRow** current = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    uint size = chunk * 4U;
                    // A read that returns fewer bytes than asked throws an archive exception with
                    // code 3; the loop stops at that point.
                    if (Module1.Read(ar, current, size) != size)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    remaining -= chunk;
                    current = (CBCGPGridRow**)((byte*)current + size);
                }
                while (remaining > 0U);
            }
        }
    }

    /// <summary>
    /// Resets the list to empty and releases its block chain through FreeDataChain. Unlike the string
    /// list's RemoveAll, no element is torn down, so node data must need no per-element cleanup.
    /// </summary>
    internal static void RemoveAll(CGridRowList* p)
    {
        // The walk only follows the next links from the head to the end and touches no node data.
        CGridRowList.CNode* pNode = (CGridRowList.CNode*)*(int*)((byte*)p + 4);
        if (pNode != null)
        {
            do
            {
                pNode = (CGridRowList.CNode*)*(int*)pNode;
            }
            while (pNode != null);
        }
        *(int*)((byte*)p + 12) = 0;
        *(int*)((byte*)p + 16) = 0;
        *(int*)((byte*)p + 8) = 0;
        *(int*)((byte*)p + 4) = 0;
        // The chain pointer at offset 20 is still intact here, since only offsets 4 to 16 were
        // zeroed. It is read first and then zeroed, so a second RemoveAll frees nothing.
        Module1.FreeDataChain(*(int*)((byte*)p + 20));
        *(int*)((byte*)p + 20) = 0;
    }

    /// <summary>
    /// Same chunked raw transfer as for row pointers, for plain ints. A zero count with a null array does
    /// nothing.
    /// </summary>
    internal static void SerializeElements(CArchive* ar, int* pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            int* current = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    Module1.Write(ar, current, chunk * 4U);
                    remaining -= chunk;
                    current = (int*)((byte*)current + chunk * 4U);
                }
                while (remaining > 0U);
            }
        }
        else
        {
            uint remaining = (uint)nCount;
            int* current = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    uint size = chunk * 4U;
                    // A short read throws here, as in the row pointer version.
                    if (Module1.Read(ar, current, size) != size)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    remaining -= chunk;
                    current = (int*)((byte*)current + size);
                }
                while (remaining > 0U);
            }
        }
    }

    /// <summary>
    /// Same steps at the same offsets as the grid row list's RemoveAll: a link-only walk, zeroing
    /// offsets 4 to 16, then releasing and clearing the chain at 20.
    /// </summary>
    internal static void RemoveAll(o* p)
    {
        o.CNode* pNode = (o.CNode*)*(int*)((byte*)p + 4);
        if (pNode != null)
        {
            do
            {
                pNode = (o.CNode*)*(int*)pNode;
            }
            while (pNode != null);
        }
        *(int*)((byte*)p + 12) = 0;
        *(int*)((byte*)p + 16) = 0;
        *(int*)((byte*)p + 8) = 0;
        *(int*)((byte*)p + 4) = 0;
        Module1.FreeDataChain(*(int*)((byte*)p + 20));
        *(int*)((byte*)p + 20) = 0;
    }

    /// <summary>
    /// Tears down each element's string before the blocks are released. The fields are zeroed only
    /// after the walk, because the walk reads the head at offset 4.
    /// </summary>
    internal static void RemoveAll(CStringTList* p)
    {
        CStringTList.CNode* pNode;
        // The loop reads each node's next link after its string is destroyed; the link word at
        // offset 0 is separate from the string at offset 8.
        for (pNode = (CStringTList.CNode*)*(int*)((byte*)p + 4); pNode != null; pNode = (CStringTList.CNode*)*(int*)pNode)
        {
            Module1.Destructor((CStringT*)((byte*)pNode + 8));
        }
        *(int*)((byte*)p + 12) = 0;
        *(int*)((byte*)p + 16) = 0;
        *(int*)((byte*)p + 8) = 0;
        *(int*)((byte*)p + 4) = 0;
        Module1.FreeDataChain(*(int*)((byte*)p + 20));
        *(int*)((byte*)p + 20) = 0;
    }

    internal static void AtlThrowImpl(int hr)
    {
        // One HRESULT value is turned into an MFC memory exception; every other value, including
        // success codes, goes to the OLE exception path.
        if (hr == -2147024882)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    internal static CRuntimeClass* axo()
    {
        return Module1.boe();
    }

    /// <summary>
    /// Binds three controls for the about dialog; the member offsets step by 1984 bytes, one
    /// control object each.
    /// </summary>
    internal static void axt(CDlgAbout365* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 488));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 2472));
        Module1.DDX_Control(pDX, 1003, (CWnd*)((byte*)p + 4456));
    }

    internal static AFX_MSGMAP* axu(CDlgAbout365* p)
    {
        return Module1.axv();
    }

    internal static void axw(CDlgAbout365* p)
    {
    }

    internal static void axx(CDlgAbout365* p)
    {
        Module1.bqy((CDialog*)p);
    }

    internal static void ayo(CExplorer1* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static CRuntimeClass* ayr()
    {
        return Module1.boe();
    }

    internal static void ayv(ST_IMAP_INFO* p)
    {
        Module1.Destructor((CStringT*)((byte*)p + 8));
    }

    internal static void ayw(CBCGPGridCtrlFilter1* p)
    {
        Module1.bqb((CBCGPGridCtrl*)p);
    }

    internal static void ayx(CBCGPEditEx1* p)
    {
        Module1.bpz((CBCGPEdit*)p);
    }

    internal static void azb(CDlgMailBoxSelection* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1030, (CWnd*)((byte*)p + 512));
        Module1.DDX_Control(pDX, 1012, (CWnd*)((byte*)p + 6784));
        Module1.DDX_Control(pDX, 1032, (CWnd*)((byte*)p + 8816));
        Module1.DDX_Control(pDX, 1052, (CWnd*)((byte*)p + 9984));
        Module1.DDX_Control(pDX, 1045, (CWnd*)((byte*)p + 10136));
        Module1.DDX_Control(pDX, 1049, (CWnd*)((byte*)p + 10256));
        Module1.DDX_Control(pDX, 1008, (CWnd*)((byte*)p + 10376));
        Module1.DDX_Control(pDX, 1009, (CWnd*)((byte*)p + 12328));
    }

    internal static AFX_MSGMAP* azc(CDlgMailBoxSelection* p)
    {
        return Module1.azd();
    }

    /// <summary>
    /// Runs bqy on the dialog and returns 1 whatever wp holds; the third parameter is ignored.
    /// </summary>
    internal static int azf(CDlgMailBoxSelection* p, uint wp, int __unnamed001)
    {
        Module1.bqy((CDialog*)p);
        return 1;
    }

    internal static int azg(CDlgMailBoxSelection* p, tagMSG* pMsg)
    {
        // Reads the 32-bit word at offset 8 of the message. A value of 27 (Escape) or 13 (Enter)
        // is swallowed by returning 1, whatever the message type; everything else goes to bse.
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    /// <summary>
    /// The control whose handle is at offset 6816 drives two groups. When it replies nonzero, 1001,
    /// 1004, 1030, 1005 and 1006 are enabled while 1015 and 1010 are disabled. When it replies
    /// zero, the first group is disabled and 1015 enabled.
    /// </summary>
    internal static void azi(CDlgMailBoxSelection* p)
    {
        if (SendMessageW(*(int*)((byte*)p + 6816), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1001), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1004), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1030), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1005), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1006), 1);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1015), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1010), 0);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1001), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1004), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1030), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1005), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1006), 0);
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1015), 1);
            // In the zero branch, 1010 is not set directly: azs sets it from control 1015's own
            // state, so it must run after 1015 is enabled.
            Module1.azs(p);
        }
    }

    internal static void azo(CDlgMailBoxSelection* p)
    {
        // Sends message 241 with wParam 0 to the control at offset 6816, then reruns azi so the
        // dependent controls match its new state.
        SendMessageW(*(int*)((byte*)p + 6816), 241u, 0u, 0);
        Module1.azi(p);
    }

    internal static void azp(CDlgMailBoxSelection* p)
    {
        // Same as azo but with wParam 1; the two handlers differ only in this value.
        SendMessageW(*(int*)((byte*)p + 6816), 241u, 1u, 0);
        Module1.azi(p);
    }

    internal static void azs(CDlgMailBoxSelection* p)
    {
        // Control 1010 is enabled only while control 1015 replies nonzero to message 240.
        if (SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1015) + 32), 240u, 0u, 0) != 0)
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1010), 1);
        }
        else
        {
            Module1.EnableWindow(Module1.GetDlgItem((CWnd*)p, 1010), 0);
        }
    }

    /// <summary>
    /// Null input on either side throws. The result is 1 when Compare returns 0 and 0 otherwise.
    /// </summary>
    internal static int CompareElements(CStringT* pElement1, CStringT* pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        int result;
        if (Module1.Compare(pElement1, Module1.GetString((CSimpleStringT*)pElement2)) != 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    internal static CRuntimeClass* azv()
    {
        return Module1.boe();
    }

    /// <summary>
    /// The binding order is not the offset order: ID 1002 uses the member at 520 and ID 1001 the
    /// one at 2472.
    /// </summary>
    internal static void baa(CDlgNewRegistrationURL* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 2472));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 520));
        Module1.DDX_Control(pDX, 1, (CWnd*)((byte*)p + 4424));
    }

    internal static AFX_MSGMAP* bab(CDlgNewRegistrationURL* p)
    {
        return Module1.bac();
    }

    /// <summary>
    /// Same key filter as azg: wParam 27 or 13 returns 1, and anything else goes to bse.
    /// </summary>
    internal static int bae(CDlgNewRegistrationURL* p, tagMSG* pMsg)
    {
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    internal static CRuntimeClass* bai()
    {
        return Module1.boe();
    }

    internal static void ban(CDlgPleaseWaitDlg* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1035, (CWnd*)((byte*)p + 484));
    }

    internal static AFX_MSGMAP* bao(CDlgPleaseWaitDlg* p)
    {
        return Module1.bap();
    }

    internal static int baq(CDlgPleaseWaitDlg* p)
    {
        // Base initialization runs first, then a timer with ID 1 is started on the dialog's handle
        // at a 1000 ms interval.
        Module1.OnInitDialog((CBCGPDialog*)p);
        SetTimer(*(int*)((byte*)p + 32), 1u, 1000u, 0);
        *(int*)((byte*)p + 604) = 1;
        return 1;
    }

    internal static int bar(CDlgPleaseWaitDlg* p, tagMSG* pMsg)
    {
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    /// <summary>
    /// Each tick, whatever nIDEvent is, sends message 1029 to the window whose handle is at offset
    /// 516, then calls bsj on the dialog. The timer is started by baq.
    /// </summary>
    internal static void bas(CDlgPleaseWaitDlg* p, uint nIDEvent)
    {
        SendMessageW(*(int*)((byte*)p + 516), 1029u, 0u, 0);
        Module1.bsj((CWnd*)p);
    }

    /// <summary>
    /// Runs brf first, then doubles one pair of values depending on the word at offset 2672.
    /// </summary>
    internal static void bat(CBCGPReportCtrlEX* p)
    {
        Module1.brf((CBCGPGridCtrl*)p);
        // Nonzero doubles the words at 2720 and 2724 by a left shift, for example 16 becomes 32.
        // Zero instead sets offset 1504 to 20 and doubles only 1508.
        if (*(int*)((byte*)p + 2672) != 0)
        {
            *(int*)((byte*)p + 2720) = *(int*)((byte*)p + 2720) << 1;
            *(int*)((byte*)p + 2724) = *(int*)((byte*)p + 2724) << 1;
        }
        else
        {
            *(int*)((byte*)p + 1504) = 20;
            *(int*)((byte*)p + 1508) = *(int*)((byte*)p + 1508) << 1;
        }
    }

    /// <summary>
    /// Always returns 0; the object is not read.
    /// </summary>
    internal static int bau(CBCGPGridCtrlEX* p)
    {
        return 0;
    }

    /// <summary>
    /// Same as bat but also clears the word at offset 1088 after brf and before the doubling.
    /// </summary>
    internal static void bav(CBCGPGridCtrlEX* p)
    {
        Module1.brf((CBCGPGridCtrl*)p);
        *(int*)((byte*)p + 1088) = 0;
        if (*(int*)((byte*)p + 2672) != 0)
        {
            *(int*)((byte*)p + 2720) = *(int*)((byte*)p + 2720) << 1;
            *(int*)((byte*)p + 2724) = *(int*)((byte*)p + 2724) << 1;
        }
        else
        {
            *(int*)((byte*)p + 1504) = 20;
            *(int*)((byte*)p + 1508) = *(int*)((byte*)p + 1508) << 1;
        }
    }

    internal static CRuntimeClass* baw()
    {
        return Module1.boe();
    }

    internal static void bba(CBCGPReportCtrlEX* p)
    {
        Module1.btd((CBCGPReportCtrl*)p);
    }

    internal static void bbb(CBCGPGridCtrlEX* p)
    {
        Module1.bqb((CBCGPGridCtrl*)p);
    }

    /// <summary>
    /// Binds 24 controls, each ID once. Most members are 1960 bytes apart, except the first few,
    /// which are smaller controls.
    /// </summary>
    internal static void bbf(CDlgPstTo365Migration* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1024, (CWnd*)((byte*)p + 18408));
        Module1.DDX_Control(pDX, 1025, (CWnd*)((byte*)p + 18824));
        Module1.DDX_Control(pDX, 1026, (CWnd*)((byte*)p + 18940));
        Module1.DDX_Control(pDX, 1027, (CWnd*)((byte*)p + 19056));
        Module1.DDX_Control(pDX, 1028, (CWnd*)((byte*)p + 19192));
        Module1.DDX_Control(pDX, 1029, (CWnd*)((byte*)p + 19328));
        Module1.DDX_Control(pDX, 1032, (CWnd*)((byte*)p + 19464));
        Module1.DDX_Control(pDX, 1036, (CWnd*)((byte*)p + 34264));
        Module1.DDX_Control(pDX, 1040, (CWnd*)((byte*)p + 36224));
        Module1.DDX_Control(pDX, 1041, (CWnd*)((byte*)p + 38184));
        Module1.DDX_Control(pDX, 1042, (CWnd*)((byte*)p + 40144));
        Module1.DDX_Control(pDX, 1043, (CWnd*)((byte*)p + 42104));
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 44064));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 46024));
        Module1.DDX_Control(pDX, 1003, (CWnd*)((byte*)p + 47984));
        Module1.DDX_Control(pDX, 1004, (CWnd*)((byte*)p + 49944));
        Module1.DDX_Control(pDX, 1005, (CWnd*)((byte*)p + 51904));
        Module1.DDX_Control(pDX, 1006, (CWnd*)((byte*)p + 53864));
        Module1.DDX_Control(pDX, 1011, (CWnd*)((byte*)p + 55824));
        Module1.DDX_Control(pDX, 1012, (CWnd*)((byte*)p + 57784));
        Module1.DDX_Control(pDX, 1013, (CWnd*)((byte*)p + 59744));
        Module1.DDX_Control(pDX, 1008, (CWnd*)((byte*)p + 61704));
        Module1.DDX_Control(pDX, 1009, (CWnd*)((byte*)p + 63664));
        Module1.DDX_Control(pDX, 1007, (CWnd*)((byte*)p + 65624));
    }

    internal static AFX_MSGMAP* bbg(CDlgPstTo365Migration* p)
    {
        return Module1.bbh();
    }

    internal static void bbm(CBCGPGridItemExCombo* p)
    {
        Module1.btc((CBCGPGridItem*)p);
    }

    /// <summary>
    /// Forwards to bcc; bdn reaches this handler through the pointer held by the welcome screen.
    /// </summary>
    internal static void bce(CDlgPstTo365Migration* p)
    {
        Module1.bcc(p);
    }

    internal static int bcf(CDlgPstTo365Migration* p, tagMSG* pMsg)
    {
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    /// <summary>
    /// Starts from -1; when bsl returns anything other than -1, ~(-1) gives 0. So the result is 0
    /// on success and -1 on failure.
    /// </summary>
    internal static int bcg(CDlgPstTo365Migration* p, tagCREATESTRUCTW* lpCreateStruct)
    {
        int result = -1;
        if (Module1.bsl((CBCGPDialog*)p, lpCreateStruct) != -1)
        {
            result = ~result;
        }
        return result;
    }

    /// <summary>
    /// Passes nID and lParam to bsk unchanged.
    /// </summary>
    internal static void bch(CDlgPstTo365Migration* p, uint nID, int lParam)
    {
        Module1.bsk((CBCGPDialog*)p, nID, lParam);
    }

    internal static void bci(CDlgPstTo365Migration* p)
    {
        Module1.bbs(p);
    }

    /// <summary>
    /// Searches for a node whose stored row pointer equals searchValue and returns that node as the
    /// position, or null if none is found.
    /// </summary>
    internal static __POSITION* Find(CGridRowList* p, CBCGPGridRow* searchValue, __POSITION* startAfter)
    {
        CGridRowList.CNode* pNode;
        if (startAfter == null)
        {
            // A null startAfter starts the search at the head at offset 4.
            pNode = (CGridRowList.CNode*)*(int*)((byte*)p + 4);
        }
        else
        {
            // Otherwise the search starts at the node linked from startAfter, so the start node
            // itself is never matched. This lets repeated calls step past an earlier hit.
            pNode = (CGridRowList.CNode*)*(int*)startAfter;
        }
        while (pNode != null)
        {
            CBCGPGridRow** pData = (CBCGPGridRow**)((byte*)pNode + 8);
            if (pData == null)
            {
                AfxThrowInvalidArgException();
                return (__POSITION*)pNode;
            }
            // Compares pointer values only, as 32-bit words; two distinct rows are never matched
            // even if their contents are equal.
            if (*(int*)pData == (int)searchValue)
            {
                return (__POSITION*)pNode;
            }
            pNode = (CGridRowList.CNode*)*(int*)pNode;
        }
        return null;
    }

    /// <summary>
    /// Returns one node to the free list at offset 16 after destroying its element. When the count
    /// reaches 0 the whole list is reset through RemoveAll, which also releases the blocks.
    /// </summary>
    internal static void FreeNode(CStringTList* p, CStringTList.CNode* pNode)
    {
        // The element is destroyed before the link word at offset 0 is overwritten, because that
        // word is then reused to chain the node into the free list.
        Module1.Destructor((CStringT*)((byte*)pNode + 8));
        *(int*)pNode = *(int*)((byte*)p + 16);
        *(int*)((byte*)p + 16) = (int)pNode;
        *(int*)((byte*)p + 12) = *(int*)((byte*)p + 12) - 1;
        // When the last element goes, RemoveAll also drops the free list just built, so the
        // emptied node is not kept for reuse.
        if (*(int*)((byte*)p + 12) == 0)
        {
            Module1.RemoveAll(p);
        }
    }

    /// <summary>
    /// Same chunked raw transfer as for row pointers, for grid item pointers.
    /// </summary>
    internal static void SerializeElements(CArchive* ar, CBCGPGridItem** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            CBCGPGridItem** current = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    Module1.Write(ar, current, chunk * 4U);
                    remaining -= chunk;
                    current = (CBCGPGridItem**)((byte*)current + chunk * 4U);
                }
                while (remaining > 0U);
            }
        }
        else
        {
            uint remaining = (uint)nCount;
            CBCGPGridItem** current = pElements;
            if ((uint)nCount > 0U)
            {
                do
                {
                    uint chunk;
                    if (remaining >= 536870911U)
                    {
                        chunk = 536870911U;
                    }
                    else
                    {
                        chunk = remaining;
                    }
                    uint size = chunk * 4U;
                    if (Module1.Read(ar, current, size) != size)
                    {
                        AfxThrowArchiveException(3, 0);
                        break;
                    }
                    remaining -= chunk;
                    current = (CBCGPGridItem**)((byte*)current + size);
                }
                while (remaining > 0U);
            }
        }
    }

    /// <summary>
    /// Same reset as the other RemoveAll routines at the same offsets: a link-only walk, zeroing
    /// offsets 4 to 16, then releasing and clearing the chain at offset 20.
    /// </summary>
    internal static void RemoveAll(fe* p)
    {
        fe.CNode* pNode = (fe.CNode*)*(int*)((byte*)p + 4);
        if (pNode != null)
        {
            do
            {
                pNode = (fe.CNode*)*(int*)pNode;
            }
            while (pNode != null);
        }
        *(int*)((byte*)p + 12) = 0;
        *(int*)((byte*)p + 16) = 0;
        *(int*)((byte*)p + 8) = 0;
        *(int*)((byte*)p + 4) = 0;
        Module1.FreeDataChain(*(int*)((byte*)p + 20));
        *(int*)((byte*)p + 20) = 0;
    }

    internal static CRuntimeClass* bdb()
    {
        return Module1.boe();
    }

    /// <summary>
    /// The member at offset 2576 bound to ID 1002 is the same object bdm moves during resizing.
    /// </summary>
    internal static void bdg(CDlgPstTo365WelcomeScreen* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1038, (CWnd*)((byte*)p + 484));
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 616));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 2576));
    }

    internal static AFX_MSGMAP* bdh(CDlgPstTo365WelcomeScreen* p)
    {
        return Module1.bdi();
    }

    internal static int bdj(CDlgPstTo365WelcomeScreen* p, tagMSG* pMsg)
    {
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    /// <summary>
    /// Lets the base handle the size change first, then places control 1001 and the member at
    /// offset 2576 from the new client size. The byte flags at 4540 and 4541 and the word at 612
    /// choose the layout. The values passed to bnm are the left and top edges plus right minus left
    /// and bottom minus top.
    /// </summary>
    internal static void bdm(CDlgPstTo365WelcomeScreen* p, uint nType, int cx, int cy)
    {
        Module1.brp((CBCGPDialog*)p, nType, cx, cy);
        CWnd* ptr = Module1.GetDlgItem((CWnd*)p, 1001);
        // A nonzero byte at offset 4540 places only control 1001, at 70 by 40 in from the
        // lower-right corner, 60 wide and 20 tall, and skips the member at 2576.
        if (*((byte*)p + 4540) != 0)
        {
            if (ptr != null)
            {
                int right = cx - 10;
                int bottom = cy - 20;
                // Example: cx 600 and cy 400 give left 530, top 360, then 60 and 20.
                Module1.bnm(ptr, cx - 70, cy - 40, right - (cx - 70), bottom - (cy - 40), 1);
            }
        }
        else
        {
            if (ptr != null)
            {
                // Mode 2 at offset 612 places 1001 110 in from the right edge, 100 wide and 20
                // tall. The byte at 4541 picks a top of cy-30 or cy-35.
                if (*(int*)((byte*)p + 612) == 2)
                {
                    if (*((byte*)p + 4541) != 0)
                    {
                        int right = cx - 10;
                        int bottom = cy - 10;
                        Module1.bnm(ptr, cx - 110, cy - 30, right - (cx - 110), bottom - (cy - 30), 1);
                    }
                    else
                    {
                        int right = cx - 10;
                        int bottom = cy - 15;
                        Module1.bnm(ptr, cx - 110, cy - 35, right - (cx - 110), bottom - (cy - 35), 1);
                    }
                }
                else
                {
                    // Any other mode centres vertically. With cx 600 and cy 400, middle is 200, so
                    // the control goes to left 530 and top 250, 60 by 20.
                    int middle = cy / 2;
                    int right = cx - 10;
                    int bottom = middle + 70;
                    Module1.bnm(ptr, cx - 70, middle + 50, right - (cx - 70), bottom - (middle + 50), 1);
                }
            }
            CWnd* ptr2 = (CWnd*)((byte*)p + 2576);
            // The member is moved only once its window handle at offset 32 is nonzero, so a resize
            // that comes before the window is created leaves it untouched.
            if (ptr2 != null && *(int*)((byte*)ptr2 + 32) != 0)
            {
                if (*((byte*)p + 4541) != 0)
                {
                    int top = cy - 30;
                    int right = cx - 125;
                    int bottom = cy - 10;
                    // Both branches give a box 150 wide and 20 tall starting at cx-275; only the
                    // top edge differs, cy-30 or cy-35, as chosen by the byte at 4541.
                    Module1.bnm((CWnd*)((byte*)p + 2576), cx - 275, top, right - (cx - 275), bottom - top, 1);
                }
                else
                {
                    int left = cx - 275;
                    int top = cy - 35;
                    int right = cx - 125;
                    int bottom = cy - 15;
                    Module1.bnm((CWnd*)((byte*)p + 2576), left, top, right - left, bottom - top, 1);
                }
            }
        }
    }

    internal static void bdn(CDlgPstTo365WelcomeScreen* p)
    {
        // Reads the migration dialog pointer stored at offset 4536 and runs its bce handler, which
        // goes on to bcc. That pointer must be set before this handler runs.
        Module1.bce((CDlgPstTo365Migration*)*(int*)((byte*)p + 4536));
    }

    internal static CRuntimeClass* bdt()
    {
        return Module1.boe();
    }

    internal static void bdx(CBCGPListCtrlEx* p)
    {
        Module1.bsf((CBCGPListCtrl*)p);
    }

    /// <summary>
    /// Binds five controls. The member at offset 484 bound to ID 1003 is the list control that ben
    /// passes to bem.
    /// </summary>
    internal static void bea(CDlgRecoveryProgress* p, CDataExchange* pDX)
    {
        Module1.DDX_Control(pDX, 1003, (CWnd*)((byte*)p + 484));
        Module1.DDX_Control(pDX, 1, (CWnd*)((byte*)p + 816));
        Module1.DDX_Control(pDX, 1001, (CWnd*)((byte*)p + 2776));
        Module1.DDX_Control(pDX, 1023, (CWnd*)((byte*)p + 4760));
        Module1.DDX_Control(pDX, 1002, (CWnd*)((byte*)p + 4952));
    }

    internal static AFX_MSGMAP* beb(CDlgRecoveryProgress* p)
    {
        return Module1.bec();
    }

    internal static int bei(CDlgRecoveryProgress* p, tagMSG* pMsg)
    {
        uint key = (uint)(*(int*)((byte*)pMsg + 8));
        int result;
        if (key == 27u || key == 13u)
        {
            result = 1;
        }
        else
        {
            result = Module1.bse((CBCGPDialog*)p, pMsg);
        }
        return result;
    }

    internal static void ben(CDlgRecoveryProgress* p)
    {
        // Passes the list control at offset 484 to bem along with the values 1 and 44.
        Module1.bem(p, (CListCtrl*)((byte*)p + 484), 1, 44);
    }

    internal static CRuntimeClass* bep()
    {
        return Module1.boe();
    }

    internal static void beu(CDlgSaveAs* p, CDataExchange* pDX)
    {
    }

    internal static AFX_MSGMAP* bev(CDlgSaveAs* p)
    {
        return Module1.bew();
    }

    internal static int bex(CDlgSaveAs* p)
    {
        Module1.OnInitDialog((CBCGPDialog*)p);
        // Checks control 1041 during init. GetDlgItem's result is used without a null test, so the dialog
        // template must contain 1041.
        SendMessageW(*(int*)((byte*)Module1.GetDlgItem((CWnd*)p, 1041) + 32), 241u, 1u, 0);
        return 1;
    }
}
