/*
 * Drives the Module1 dialogs and helper routines through raw memory and checks what they do. Each
 * test opens a dialog or allocates a structure with Module1.@new, acts on it through Module1.Act
 * or a direct call, and then reads back the window table, a control's state or bytes at fixed
 * offsets. The small static helpers build the inputs: strings, linked lists and archives laid out
 * in the module heap. Live checks Module1.heapBlocks to show whether a call freed a block. The
 * tests share the static window table, so they run one at a time.
 */
using System;
using ATL;
using Xunit;

// The window table is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Pointers are cast to int throughout, so every address the tests store or compare must fit in 32
/// bits.
/// </summary>
public unsafe class Jobs
{
    /// <summary>
    /// Reads the int at byte offset 32 of a dialog object, which every test passes to Module1 as
    /// the dialog's window handle.
    /// </summary>
    static int H(byte* dialog) => *(int*)(dialog + 32);

    /// <summary>
    /// Finds the child by id through GetDlgItem on the dialog's handle, then W returns the record
    /// that the asserts read, such as enabled, check, rect and pos.
    /// </summary>
    static Module1.Window Control(byte* dialog, int id) => Module1.W(Module1.GetDlgItem(H(dialog), id));

    /// <summary>
    /// Splits the action on spaces, so "check 1012 0" reaches Act as the three tokens check, 1012
    /// and 0.
    /// </summary>
    static void Do(byte* dialog, string action) => Module1.Act(H(dialog), action.Split(' '));

    static void Enabled(byte* dialog, bool enabled, params int[] ids)
    {
        foreach (int id in ids)
        {
            // The message names the id and the state it was found in; for example, id 1013
            // expected enabled reports "1013 disabled".
            Assert.True(Control(dialog, id).enabled == enabled, id + (enabled ? " disabled" : " enabled"));
        }
    }

    static int Text(string s)
    {
        // Allocates Length + 1 chars of two bytes each, so "x" takes 4 bytes: one char and room
        // for a terminator.
        char* chars = (char*)Module1.@new((uint)(s.Length + 1) * 2);
        for (int i = 0; i < s.Length; i++)
        {
            chars[i] = s[i];
        }
        // Returns the address as an int so it can be stored as list data or looked up in
        // heapBlocks.
        return (int)chars;
    }

    // A CList of 28 bytes whose nodes (next 0, previous 4, data 8) lie in one plex block after its link.
    static byte* List(params int[] data)
    {
        byte* list = (byte*)Module1.@new(28);
        // For three items the block is 40 bytes: the 4-byte link, then nodes at offsets 4, 16 and
        // 28.
        byte* block = (byte*)Module1.@new((uint)(4 + 12 * data.Length));
        // Each node points forward to the next and back to the previous, with 0 at both ends, so
        // the nodes form a doubly linked chain.
        for (int i = 0; i < data.Length; i++)
        {
            byte* node = block + 4 + 12 * i;
            *(int*)node = i + 1 < data.Length ? (int)(node + 12) : 0;
            *(int*)(node + 4) = i > 0 ? (int)(node - 12) : 0;
            *(int*)(node + 8) = data[i];
        }
        *(int*)(list + 4) = (int)(block + 4);
        *(int*)(list + 8) = (int)(block + 4 + 12 * (data.Length - 1));
        *(int*)(list + 12) = data.Length;
        *(int*)(list + 20) = (int)block;
        // The header gets its head at 4, tail at 8, count at 12 and block at 20; offset 16 is left
        // as allocated, and FreeNode later writes the freed node there.
        return list;
    }

    /// <summary>
    /// Mode 0 stores and mode 1 loads, as in MFC; the buffer is bytes long and runs from m_lpBufCur
    /// up to m_lpBufMax.
    /// </summary>
    static CArchive* Archive(int mode, int bytes)
    {
        CArchive* ar = (CArchive*)Module1.@new((uint)sizeof(CArchive));
        ar->m_nMode = mode;
        ar->m_lpBufCur = (int)Module1.@new((uint)bytes);
        ar->m_lpBufMax = ar->m_lpBufCur + bytes;
        return ar;
    }

    /// <summary>
    /// After a call that should free memory, a false result shows the block at p was released.
    /// </summary>
    static bool Live(int p) => Module1.heapBlocks.ContainsKey(p);

    [Fact]
    public void Filters()
    {
        // Each check toggles a box, and the next assert covers the controls it gates: 1012 gates
        // 1013 and 1014, 1015 gates 1016 to 1021, and 1033 gates 1034 and 1060.
        byte* dialog = Module1.Open("CDlg365Filters");
        Do(dialog, "check 1012 0");
        Enabled(dialog, false, 1013, 1014);
        Do(dialog, "check 1012 1");
        Enabled(dialog, true, 1013, 1014);
        Do(dialog, "check 1015 0");
        Enabled(dialog, false, 1016, 1017, 1018, 1019, 1020, 1021);
        Do(dialog, "check 1015 1");
        Enabled(dialog, true, 1016, 1017, 1018, 1019, 1020, 1021);
        Do(dialog, "check 1033 0");
        Enabled(dialog, false, 1034, 1060);
        // With 1060 checked before 1033 is turned back on, 1060 returns enabled, while 1034 stays
        // disabled until 1060 is cleared.
        Do(dialog, "check 1060 1");
        Do(dialog, "check 1033 1");
        Enabled(dialog, true, 1060);
        Enabled(dialog, false, 1034);
        Do(dialog, "check 1060 0");
        Enabled(dialog, true, 1034);
        // Clicking id 1 ends the dialog with end code 1.
        Do(dialog, "click 1");
        Assert.Equal(1, Module1.W(H(dialog)).endCode);
    }

    [Fact]
    public void MailBoxSelection()
    {
        // Box 1012 switches between two groups. When checked, 1001, 1004, 1030, 1005 and 1006 are
        // on and 1015 and 1010 are off; when cleared, the reverse holds, and 1010 also needs 1015.
        byte* dialog = Module1.Open("CDlgMailBoxSelection");
        Do(dialog, "check 1012 1");
        Enabled(dialog, true, 1001, 1004, 1030, 1005, 1006);
        Enabled(dialog, false, 1015, 1010);
        Do(dialog, "check 1012 0");
        Enabled(dialog, false, 1001, 1004, 1030, 1005, 1006, 1010);
        Enabled(dialog, true, 1015);
        Do(dialog, "check 1015 1");
        Enabled(dialog, true, 1010);
        // Buttons 1045 and 1049 set and clear 1012, and must update the dependent controls just as
        // the checkbox does.
        Do(dialog, "click 1045");
        Assert.Equal(1, Control(dialog, 1012).check);
        Enabled(dialog, false, 1015, 1010);
        Do(dialog, "click 1049");
        Assert.Equal(0, Control(dialog, 1012).check);
        Enabled(dialog, true, 1015, 1010);
        Do(dialog, "close");
        Assert.Equal(2, Module1.W(H(dialog)).endCode);
    }

    [Fact]
    public void EnterAndEscapeAreSwallowedWhereTheDialogTakesKeys()
    {
        // Keys 13 and 27 are Enter and Escape, and none of these dialogs may end on either.
        foreach (string name in new[] { "CDlgMailBoxSelection", "CDlgNewRegistrationURL", "CDlgPleaseWaitDlg",
            "CDlgPstTo365Migration", "CDlgPstTo365WelcomeScreen", "CDlgRecoveryProgress" })
        {
            byte* dialog = Module1.Open(name);
            Do(dialog, "key 13");
            Do(dialog, "key 27");
            Assert.False(Module1.W(H(dialog)).ended, name);
            // Message 256 is WM_KEYDOWN with key code 65; a result of 0 means the dialog leaves
            // ordinary keys unconsumed.
            tagMSG msg = new tagMSG { message = 256u, wParam = 65u };
            Assert.Equal(0, Module1.W(H(dialog)).cls.PreTranslateMessage(dialog, &msg));
        }
    }

    static void At(byte* dialog, int id, int left, int top, int right, int bottom)
    {
        tagRECT r = Control(dialog, id).rect;
        Assert.Equal((left, top, right, bottom), (r.left, r.top, r.right, r.bottom));
    }

    [Fact]
    public void WelcomeScreenPlacesItsButtonsAndLeadsOnToTheMigration()
    {
        // Each resize lays out the buttons again from the dialog's state. The expected rects trace
        // how 1001 and 1002 move in an 800 by 600 client as the int at 612 becomes 2 and the bytes
        // at 4541 and 4540 are set.
        byte* dialog = Module1.Open("CDlgPstTo365WelcomeScreen");
        Do(dialog, "size 800 600");
        At(dialog, 1001, 730, 350, 790, 370);
        At(dialog, 1002, 525, 565, 675, 585);
        *(int*)(dialog + 612) = 2;
        Do(dialog, "size 800 600");
        At(dialog, 1001, 690, 565, 790, 585);
        dialog[4541] = 1;
        Do(dialog, "size 800 600");
        At(dialog, 1001, 690, 570, 790, 590);
        At(dialog, 1002, 525, 570, 675, 590);
        dialog[4540] = 1;
        Do(dialog, "size 800 600");
        At(dialog, 1001, 730, 560, 790, 580);
        // The next dialog is reached through the pointer at offset 4536, and its handle sits at
        // offset 32 of that object, the same offset H reads.
        int migration = *(int*)(*(int*)(dialog + 4536) + 32);
        Assert.False(Module1.W(migration).shown);
        // Clicking 1001 must show that dialog and make it the active window.
        Do(dialog, "click 1001");
        Assert.True(Module1.W(migration).shown);
        Assert.Equal(migration, Module1.active);
    }

    [Fact]
    public void Migration()
    {
        byte* dialog = Module1.Open("CDlgPstTo365Migration");
        Assert.NotEqual(0, H(dialog));
        // Counts the child windows whose owning object lies in the first 67584 bytes of the
        // dialog. The unsigned compare also drops objects placed before the dialog, because their
        // difference wraps to a large value.
        Assert.Equal(24, Module1.windows.FindAll(c => c.parent == H(dialog) && (uint)(c.obj - (int)dialog) < 67584u).Count);
        Do(dialog, "close");
        Assert.Equal(2, Module1.W(H(dialog)).endCode);
    }

    [Fact]
    public void PleaseWaitStepsItsProgressBarEachSecond()
    {
        byte* dialog = Module1.Open("CDlgPleaseWaitDlg");
        // The int at offset 604 reads 1 as soon as the dialog is open, and after waiting 2500 ms
        // the bar of control 1035 must read 20.
        Assert.Equal(1, *(int*)(dialog + 604));
        Do(dialog, "wait 2500");
        Assert.Equal(20, Control(dialog, 1035).pos);
    }

    [Fact]
    public void RecoveryProgressGivesItsListRows44High()
    {
        Assert.Equal(44, Control(Module1.Open("CDlgRecoveryProgress"), 1003).rowHeight);
    }

    [Fact]
    public void SaveAsChecks1041()
    {
        Assert.Equal(1, Control(Module1.Open("CDlgSaveAs"), 1041).check);
    }

    [Fact]
    public void AboutBindsItsButtonsAndEscapeCancels()
    {
        byte* dialog = Module1.Open("CDlgAbout365");
        // The window record's obj must point at the member object at offset 2472 of the dialog.
        Assert.Equal((int)dialog + 2472, Control(dialog, 1002).obj);
        // Escape ends this dialog with code 2, unlike the dialogs in the Enter and Escape test.
        Do(dialog, "key 27");
        Assert.Equal(2, Module1.W(H(dialog)).endCode);
    }

    [Fact]
    public void NewRegistrationURLBindsItsControls()
    {
        byte* dialog = Module1.Open("CDlgNewRegistrationURL");
        // Each obj must equal the address of its member inside the dialog, so offsets 2472, 520
        // and 4424 must match the dialog's layout.
        Assert.Equal((int)dialog + 2472, Control(dialog, 1001).obj);
        Assert.Equal((int)dialog + 520, Control(dialog, 1002).obj);
        Assert.Equal((int)dialog + 4424, Control(dialog, 1).obj);
    }

    [Fact]
    public void GridAndReportRowHeights()
    {
        // The int at 1088 is preset to 5. A first bav call must write 20 and 36 at 1504 and 1508
        // and reset 1088 to 0, and a second call doubles 1508 to 72.
        byte* grid = (byte*)Module1.@new((uint)sizeof(CBCGPGridCtrlEX));
        *(int*)(grid + 1088) = 5;
        Module1.bav((CBCGPGridCtrlEX*)grid);
        Assert.Equal((20, 36, 0), (*(int*)(grid + 1504), *(int*)(grid + 1508), *(int*)(grid + 1088)));
        Module1.bav((CBCGPGridCtrlEX*)grid);
        Assert.Equal(72, *(int*)(grid + 1508));
        // With the int at 2672 preset to 1, bat must leave 0 and 18 at 1504 and 1508 and 36 at
        // both 2720 and 2724.
        byte* report = (byte*)Module1.@new((uint)sizeof(CBCGPReportCtrlEX));
        *(int*)(report + 2672) = 1;
        Module1.bat((CBCGPReportCtrlEX*)report);
        Assert.Equal((0, 18, 36, 36), (*(int*)(report + 1504), *(int*)(report + 1508), *(int*)(report + 2720), *(int*)(report + 2724)));
    }

    [Fact]
    public void FullColourButtonFillsWithItsPressedColour()
    {
        // The full-colour button is the member at offset 7376 of the filters dialog, and its two
        // colours live at 1952 and 1956.
        byte* button = Module1.Open("CDlg365Filters") + 7376;
        *(uint*)(button + 1952) = 0xFFu;
        *(uint*)(button + 1956) = 0xFF00u;
        CDC dc;
        CRect rect;
        // Message 243 is BM_SETSTATE. With wParam 1 the button is pressed and auh fills with the
        // colour at 1956; with wParam 0 it fills with the one at 1952.
        Module1.SendMessageW(*(int*)(button + 32), 243u, 1u, 0);
        Module1.auh((CButtonFullColour*)button, &dc, &rect);
        Assert.Equal(0xFF00u, dc.m_crFilled);
        Module1.SendMessageW(*(int*)(button + 32), 243u, 0u, 0);
        Module1.auh((CButtonFullColour*)button, &dc, &rect);
        Assert.Equal(0xFFu, dc.m_crFilled);
    }

    [Fact]
    public void WindowEnableAndDisable()
    {
        byte* dialog = Module1.Open("CDlgSaveAs");
        // auk disables the dialog's own window and aul enables it again.
        Module1.auk((CWnd*)dialog);
        Assert.False(Module1.W(H(dialog)).enabled);
        Module1.aul((CWnd*)dialog);
        Assert.True(Module1.W(H(dialog)).enabled);
    }

    static bool Later(double left, double right, int rightStatus = 0)
    {
        // Only the right operand gets a status, and a nonzero status makes the result false even
        // when the left date is later.
        COleDateTime a = new COleDateTime { m_dt = left }, b = new COleDateTime { m_dt = right, m_status = rightStatus };
        return Module1.OperatorGreater(&a, &b);
    }

    [Fact]
    public void OleDateComparison()
    {
        Assert.True(Later(2.5, 2.25));
        Assert.False(Later(2.25, 2.5));
        Assert.False(Later(2.5, 2.5));
        Assert.False(Later(2.5, 2.25, 1));
        // -1.75 is 6 PM and -1.25 6 AM of the same day.
        Assert.True(Later(-1.75, -1.25));
        // The reverse order gives false, so the ordering of negative dates does not follow the raw
        // m_dt values.
        Assert.False(Later(-1.25, -1.75));
    }

    [Fact]
    public void ManagerHandleSlot()
    {
        // A 4-byte slot holds the managed reference. Destructor zeroes it, and converting the
        // zeroed slot throws InvalidOperationException.
        gcroot* slot = (gcroot*)Module1.@new(4);
        CCommonAsposeManager manager = new CCommonAsposeManager();
        Module1.Constructor(slot, manager);
        Assert.Same(manager, Module1.OperatorConvert(slot));
        Assert.Same(manager, Module1.OperatorArrow(slot));
        Module1.Destructor(slot);
        Assert.Equal(0, *(int*)slot);
        Assert.ThrowsAny<InvalidOperationException>(() => Module1.OperatorConvert(slot));
    }

    [Fact]
    public void VariantsAndBSTRs()
    {
        // vt 8 is VT_BSTR. bstrVal points at the characters and the allocation begins 4 bytes
        // earlier at the length prefix, which is why Live is checked on bstr - 4.
        tagVARIANT* variant = (tagVARIANT*)Module1.@new(16);
        fixed (char* text = "abc")
        {
            Module1.Constructor((COleVariant*)variant, text);
        }
        int bstr = variant->bstrVal;
        Assert.Equal(8, variant->vt);
        Assert.Equal("abc", new string((char*)bstr));
        Module1.Destructor((COleVariant*)variant);
        Assert.Equal(0, variant->vt);
        Assert.False(Live(bstr - 4));
        // The CComBSTR destructor must free the string held in its 4-byte slot.
        CComBSTR* owner = (CComBSTR*)Module1.@new(4);
        fixed (char* text = "d")
        {
            *(int*)owner = Module1.SysAllocString(text);
        }
        int held = *(int*)owner;
        Module1.Destructor(owner);
        Assert.False(Live(held - 4));
    }

    [Fact]
    public void ArchiveTransferOfArrays()
    {
        // Storing writes three 4-byte entries in order, which 0x2000 at start + 4 shows. The load
        // archive then reads the same 12 bytes back as grid items.
        int[] rows = { 0x1000, 0x2000, 0x3000 };
        CArchive* store = Archive(0, 12);
        int start = store->m_lpBufCur;
        fixed (int* p = rows)
        {
            Module1.SerializeElements(store, (CBCGPGridRow**)p, 3);
        }
        Assert.Equal(0x2000, *(int*)(start + 4));
        CArchive* load = Archive(1, 0);
        load->m_lpBufCur = start;
        load->m_lpBufMax = start + 12;
        int[] items = new int[3];
        fixed (int* p = items)
        {
            Module1.SerializeElements(load, (CBCGPGridItem**)p, 3);
        }
        Assert.Equal(rows, items);
    }

    [Fact]
    public void ArchiveErrors()
    {
        // Loading 3 ints from an 8-byte buffer runs past m_lpBufMax and throws with cause 3, MFC's
        // endOfFile. A null array with a count throws CInvalidArgException, and a count of 0 with
        // null stores nothing.
        CArchive* load = Archive(1, 8);
        int* values = (int*)Module1.@new(12);
        Assert.Equal(3, Assert.Throws<CArchiveException>(() => Module1.SerializeElements(load, values, 3)).m_cause);
        Assert.Throws<CInvalidArgException>(() => Module1.SerializeElements(load, (int*)null, 1));
        CArchive* store = Archive(0, 4);
        int start = store->m_lpBufCur;
        Module1.SerializeElements(store, (int*)null, 0);
        Assert.Equal(start, store->m_lpBufCur);
    }

    [Fact]
    public void ListFindAndRemoveAll()
    {
        // The list holds 0x100 twice. Find from null returns the first node, from the first
        // returns the last, and from the last returns null, because the search starts after the
        // given position.
        byte* list = List(0x100, 0x200, 0x100);
        int first = *(int*)(list + 4), last = *(int*)(list + 8), block = *(int*)(list + 20);
        Assert.Equal(first, (int)Module1.Find((CGridRowList*)list, (CBCGPGridRow*)0x100, null));
        Assert.Equal(last, (int)Module1.Find((CGridRowList*)list, (CBCGPGridRow*)0x100, (__POSITION*)first));
        Assert.True(Module1.Find((CGridRowList*)list, (CBCGPGridRow*)0x100, (__POSITION*)last) == null);
        Assert.True(Module1.Find((CGridRowList*)list, (CBCGPGridRow*)0x300, null) == null);
        Module1.RemoveAll((CGridRowList*)list);
        // RemoveAll must zero the head, tail, count, free-list and block fields and release the
        // block.
        Assert.Equal(new int[6], new[] { *(int*)(list + 4), *(int*)(list + 8), *(int*)(list + 12), *(int*)(list + 16), *(int*)(list + 20), Live(block) ? 1 : 0 });
    }

    [Fact]
    public void StringListFreeNodeAndCompare()
    {
        int a = Text("x"), b = Text("y");
        byte* list = List(a, b);
        int first = *(int*)(list + 4), second = *(int*)(list + 8), block = *(int*)(list + 20);
        // The same pointer a compares as equal and gives 1, different strings give 0, and a null
        // argument throws.
        Assert.Equal(1, Module1.CompareElements((CStringT*)(first + 8), (CStringT*)&a));
        Assert.Equal(0, Module1.CompareElements((CStringT*)(first + 8), (CStringT*)(second + 8)));
        Assert.Throws<CInvalidArgException>(() => Module1.CompareElements((CStringT*)(first + 8), null));
        // RemoveHead: the node is unlinked, then freed.
        *(int*)(list + 4) = second;
        // FreeNode must put the node on the free list at offset 16, drop the count to 1 and free
        // string a.
        Module1.FreeNode((CStringTList*)list, (CStringTList.CNode*)first);
        Assert.Equal((first, 1), (*(int*)(list + 16), *(int*)(list + 12)));
        Assert.False(Live(a));
        Module1.RemoveAll((CStringTList*)list);
        Assert.Equal((0, 0, 0, 0), (*(int*)(list + 4), *(int*)(list + 12), *(int*)(list + 16), *(int*)(list + 20)));
        Assert.False(Live(b) || Live(block));
        list = List(Text("z"));
        block = *(int*)(list + 20);
        // Freeing the only node empties the list, so the head, free-list and block fields return
        // to 0 and the block is released.
        Module1.FreeNode((CStringTList*)list, (CStringTList.CNode*)*(int*)(list + 4));
        Assert.Equal((0, 0, 0), (*(int*)(list + 4), *(int*)(list + 16), *(int*)(list + 20)));
        Assert.False(Live(block));
    }

    [Fact]
    public void HResultToException()
    {
        // 0x8007000E is E_OUTOFMEMORY and maps to CMemoryException, while E_FAIL becomes a
        // COleException that carries the code in m_sc.
        Assert.Throws<CMemoryException>(() => Module1.AtlThrowImpl(unchecked((int)0x8007000E)));
        Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COleException>(() => Module1.AtlThrowImpl(unchecked((int)0x80004005))).m_sc);
    }

    [Fact]
    public void CrcHolder()
    {
        Crc32* crc = (Crc32*)Module1.@new(4);
        *(int*)crc = 7;
        // Constructor must reset the preset 7 to 0, and SetValue stores its value unchanged.
        Module1.Constructor(crc);
        Assert.Equal(0, *(int*)crc);
        Module1.SetValue(crc, 0xCBF43926u);
        Assert.Equal(0xCBF43926u, *(uint*)crc);
    }
}
