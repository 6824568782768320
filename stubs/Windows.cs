// Stand-in for Win32's user32 calls and for the window, dialog and control members of MFC and BCGControlBar
// that src/Module1.cs calls. Windows are rows of one table and a handle is a small integer; each call that sets
// a window's state prints one line, which is the screen of the start.
using System;
using System.Collections.Generic;

// What a dialog class's vtable and template give the host: its virtual slots and its control ids.
internal unsafe sealed class DialogClass
{
    public string name;
    public uint size;
    public int[] template;
    public delegate*<void*, CDataExchange*, void> DoDataExchange;
    public delegate*<void*, AFX_MSGMAP*> GetMessageMap;
    public delegate*<void*, int> OnInitDialog;
    public delegate*<void*, tagMSG*, int> PreTranslateMessage;
}

internal unsafe partial class Module1
{
    internal sealed class Window
    {
        public string name;
        public int id, parent, obj, check, pressed, pos, rowHeight, endCode;
        public bool enabled = true, shown, ended;
        public tagRECT rect;
        public DialogClass cls;
        public List<long[]> timers = new List<long[]>();
    }

    internal static readonly List<Window> windows = new List<Window>();
    static readonly List<int> imageListHeights = new List<int>();
    // The dialog shown last, which takes the user's actions, and the message being handled.
    internal static int active;
    static long clock;
    static uint curMessage, curWParam;
    static int curLParam;

    internal static Window W(int hWnd)
    {
        return windows[hWnd - 1];
    }

    static void Say(Window w, string what)
    {
        Console.WriteLine(w.name + " " + what);
    }

    // A dialog class as its vtable gives it; a slot left null is the base's.
    internal static DialogClass Dialog<T>(delegate*<T*, CDataExchange*, void> ddx, delegate*<T*, AFX_MSGMAP*> map,
        delegate*<T*, int> init, delegate*<T*, tagMSG*, int> pre, params int[] template) where T : unmanaged
    {
        return new DialogClass
        {
            name = typeof(T).Name, size = (uint)sizeof(T), template = template,
            DoDataExchange = (delegate*<void*, CDataExchange*, void>)ddx,
            GetMessageMap = (delegate*<void*, AFX_MSGMAP*>)map,
            OnInitDialog = init != null ? (delegate*<void*, int>)init : (delegate*<void*, int>)(delegate*<CBCGPDialog*, int>)&Module1.OnInitDialog,
            PreTranslateMessage = pre != null ? (delegate*<void*, tagMSG*, int>)pre : (delegate*<void*, tagMSG*, int>)(delegate*<CBCGPDialog*, tagMSG*, int>)&Module1.bse,
        };
    }

    // CDialog::Create from the class's template: the dialog window and its controls, WM_CREATE (-1 fails and
    // gives 0), then OnInitDialog. Returns the dialog's window.
    internal static int Create(void* p, DialogClass cls, bool visible)
    {
        windows.Add(new Window { name = cls.name, obj = (int)p, cls = cls });
        int hWnd = windows.Count;
        *(int*)((byte*)p + 32) = hWnd;
        foreach (int id in cls.template)
        {
            windows.Add(new Window { name = id.ToString(), id = id, parent = hWnd });
        }
        void* cs = Module1.@new((uint)sizeof(tagCREATESTRUCTW));
        int created = SendMessageW(hWnd, 1u, 0u, (int)cs);
        Module1.delete(cs);
        if (created == -1)
        {
            Module1.bnx((CWnd*)p);
            return 0;
        }
        cls.OnInitDialog(p);
        if (visible)
        {
            ShowWindow(hWnd, 5);
        }
        return hWnd;
    }

    // The message-map macros.
    internal static AFX_MSGMAP* MessageMap(params AFX_MSGMAP_ENTRY[] entries)
    {
        AFX_MSGMAP_ENTRY* lpEntries = (AFX_MSGMAP_ENTRY*)Module1.@new((uint)((entries.Length + 1) * sizeof(AFX_MSGMAP_ENTRY)));
        for (int i = 0; i < entries.Length; i++)
        {
            lpEntries[i] = entries[i];
        }
        AFX_MSGMAP* map = (AFX_MSGMAP*)Module1.@new((uint)sizeof(AFX_MSGMAP));
        map->lpEntries = lpEntries;
        return map;
    }

    // BN_CLICKED; a label's STN_CLICKED is the same code 0.
    internal static AFX_MSGMAP_ENTRY ON_BN_CLICKED<T>(uint id, delegate*<T*, void> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 273u, nID = id, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_WM_CLOSE<T>(delegate*<T*, void> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 16u, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_MESSAGE<T>(uint message, delegate*<T*, uint, int, int> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = message, nSig = 1, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_WM_CREATE<T>(delegate*<T*, tagCREATESTRUCTW*, int> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 1u, nSig = 2, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_WM_SIZE<T>(delegate*<T*, uint, int, int, void> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 5u, nSig = 3, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_WM_TIMER<T>(delegate*<T*, uint, void> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 275u, nSig = 4, pfn = pfn };
    }

    internal static AFX_MSGMAP_ENTRY ON_WM_SYSCOMMAND<T>(delegate*<T*, uint, int, void> pfn) where T : unmanaged
    {
        return new AFX_MSGMAP_ENTRY { nMessage = 274u, nSig = 5, pfn = pfn };
    }

    internal static int SendMessageW(int hWnd, uint Msg, uint wParam, int lParam)
    {
        Window w = W(hWnd);
        if (w.cls != null)
        {
            uint savedMessage = curMessage, savedWParam = curWParam;
            int savedLParam = curLParam;
            curMessage = Msg;
            curWParam = wParam;
            curLParam = lParam;
            try
            {
                return Module1.Dispatch(w, Msg, wParam, lParam);
            }
            finally
            {
                curMessage = savedMessage;
                curWParam = savedWParam;
                curLParam = savedLParam;
            }
        }
        switch (Msg)
        {
            case 240u: // BM_GETCHECK
                return w.check;
            case 241u: // BM_SETCHECK
                w.check = (int)wParam;
                Say(w, wParam != 0 ? "checked" : "unchecked");
                return 0;
            case 243u: // BM_SETSTATE
                w.pressed = (int)wParam;
                Say(w, wParam != 0 ? "pressed" : "released");
                return 0;
            case 1029u: // PBM_STEPIT by 10 within 0..100, starting over past the end
                int old = w.pos;
                w.pos = old + 10 > 100 ? old + 10 - 100 : old + 10;
                Say(w, "position " + w.pos);
                return old;
            case 4099u: // LVM_SETIMAGELIST: rows take the image list's height
                w.rowHeight = imageListHeights[lParam - 1];
                Say(w, "row height " + w.rowHeight);
                return 0;
        }
        return 0;
    }

    // The dialog's message map first, then default processing.
    static int Dispatch(Window w, uint Msg, uint wParam, int lParam)
    {
        void* p = (void*)w.obj;
        for (AFX_MSGMAP_ENTRY* e = w.cls.GetMessageMap(p)->lpEntries; e->pfn != null; e++)
        {
            if (e->nMessage != Msg || Msg == 273u && (e->nCode != wParam >> 16 || e->nID != (wParam & 0xFFFF)))
            {
                continue;
            }
            switch (e->nSig)
            {
                case 1:
                    return ((delegate*<void*, uint, int, int>)e->pfn)(p, wParam, lParam);
                case 2:
                    return ((delegate*<void*, tagCREATESTRUCTW*, int>)e->pfn)(p, (tagCREATESTRUCTW*)lParam);
                case 3:
                    ((delegate*<void*, uint, int, int, void>)e->pfn)(p, wParam, lParam & 0xFFFF, lParam >> 16);
                    return 0;
                case 4:
                    ((delegate*<void*, uint, void>)e->pfn)(p, wParam);
                    return 0;
                case 5:
                    ((delegate*<void*, uint, int, void>)e->pfn)(p, wParam, lParam);
                    return 0;
                default:
                    ((delegate*<void*, void>)e->pfn)(p);
                    return 0;
            }
        }
        return Module1.DefDlgProc(w, Msg, wParam, lParam);
    }

    // A dialog's default processing, CDialog's own map included.
    static int DefDlgProc(Window w, uint Msg, uint wParam, int lParam)
    {
        int hWnd = *(int*)(w.obj + 32);
        switch (Msg)
        {
            case 273u when wParam == 1u: // IDOK
                Module1.boi((CDialog*)w.obj);
                break;
            case 273u when wParam == 2u: // IDCANCEL
                Module1.bqy((CDialog*)w.obj);
                break;
            case 274u when (wParam & 0xFFF0) == 0xF060: // SC_CLOSE
                return SendMessageW(hWnd, 16u, 0u, 0);
            case 16u: // WM_CLOSE
                return SendMessageW(hWnd, 273u, 2u, 0);
            case 5u: // WM_SIZE
                Module1.brp((CBCGPDialog*)w.obj, wParam, lParam & 0xFFFF, lParam >> 16);
                break;
        }
        return 0;
    }

    internal static int GetDlgItem(int hDlg, int nIDDlgItem)
    {
        return windows.FindIndex(c => c.parent == hDlg && c.id == nIDDlgItem) + 1;
    }

    internal static int EnableWindow(int hWnd, int bEnable)
    {
        Window w = W(hWnd);
        int wasDisabled = w.enabled ? 0 : 1;
        w.enabled = bEnable != 0;
        Say(w, w.enabled ? "enabled" : "disabled");
        return wasDisabled;
    }

    internal static int ShowWindow(int hWnd, int nCmdShow)
    {
        Window w = W(hWnd);
        int wasShown = w.shown ? 1 : 0;
        w.shown = nCmdShow != 0;
        if (w.shown && w.cls != null)
        {
            active = hWnd;
        }
        Say(w, w.shown ? "shown" : "hidden");
        return wasShown;
    }

    internal static uint SetTimer(int hWnd, uint nIDEvent, uint uElapse, int lpTimerFunc)
    {
        Window w = W(hWnd);
        w.timers.RemoveAll(t => t[0] == nIDEvent);
        w.timers.Add(new long[] { nIDEvent, uElapse, clock + uElapse });
        Say(w, "timer " + nIDEvent + " every " + uElapse + " ms");
        return nIDEvent;
    }

    // Time passes: each timer that falls due posts WM_TIMER, once for every period elapsed.
    internal static void Wait(int milliseconds)
    {
        clock += milliseconds;
        for (int hWnd = 1; hWnd <= windows.Count; hWnd++)
        {
            foreach (long[] t in W(hWnd).timers.ToArray())
            {
                for (; t[2] <= clock; t[2] += t[1])
                {
                    SendMessageW(hWnd, 275u, (uint)t[0], 0);
                }
            }
        }
    }

    internal static int EndDialog(int hDlg, int nResult)
    {
        Window w = W(hDlg);
        w.ended = true;
        w.endCode = nResult;
        w.shown = false;
        Say(w, "ended");
        return 1;
    }

    internal static int ImageList_Create(int cx, int cy, uint flags, int cInitial, int cGrow)
    {
        // This stub ignores cx, the flags and the counts and returns a 1-based index into its list
        // of heights, which LVM_SETIMAGELIST looks up; the real ImageList_Create returns an image
        // list handle, or NULL on failure.
        imageListHeights.Add(cy);
        return imageListHeights.Count;
    }

    // CWnd::GetDlgItem: the control object DDX attached, else one the stand-in keeps for that window.
    internal static CWnd* GetDlgItem(CWnd* p, int nID)
    {
        int hWnd = GetDlgItem(*(int*)((byte*)p + 32), nID);
        if (hWnd == 0)
        {
            return null;
        }
        if (W(hWnd).obj == 0)
        {
            W(hWnd).obj = (int)Module1.@new((uint)sizeof(CWnd));
            *(int*)(W(hWnd).obj + 32) = hWnd;
        }
        return (CWnd*)W(hWnd).obj;
    }

    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        // Only a control object that has no window yet is attached, as MFC subclasses a control once.
        if (*(int*)((byte*)rControl + 32) == 0)
        {
            int hWnd = GetDlgItem(*(int*)(pDX->m_pDlgWnd + 32), nIDC);
            W(hWnd).obj = (int)rControl;
            *(int*)((byte*)rControl + 32) = hWnd;
        }
    }

    internal static int EnableWindow(CWnd* p, int bEnable)
    {
        return EnableWindow(*(int*)((byte*)p + 32), bEnable);
    }

    internal static void bnm(CWnd* p, int x, int y, int nWidth, int nHeight, int bRepaint)
    {
        Window w = W(*(int*)((byte*)p + 32));
        w.rect = new tagRECT { left = x, top = y, right = x + nWidth, bottom = y + nHeight };
        Say(w, "at " + x + "," + y + " " + nWidth + "x" + nHeight);
    }

    static void Exchange(void* p, int bSaveAndValidate)
    {
        CDataExchange dx = new CDataExchange { m_bSaveAndValidate = bSaveAndValidate, m_pDlgWnd = (int)p };
        W(*(int*)((byte*)p + 32)).cls.DoDataExchange(p, &dx);
    }

    // CBCGPDialog::OnInitDialog, PreTranslateMessage, OnSize, OnCreate and OnSysCommand; CDialog::OnOK and
    // OnCancel; CWnd::Default.
    internal static int OnInitDialog(CBCGPDialog* p)
    {
        Module1.Exchange(p, 0);
        return 1;
    }

    internal static int bse(CBCGPDialog* p, tagMSG* pMsg)
    {
        // This stub always returns 0, unlike MFC, where CDialog::PreTranslateMessage hands the
        // message to IsDialogMessage and reports it handled; Act makes up for that by turning
        // Enter and Esc into IDOK and IDCANCEL itself.
        return 0;
    }

    internal static void brp(CBCGPDialog* p, uint nType, int cx, int cy)
    {
        W(*(int*)((byte*)p + 32)).rect = new tagRECT { right = cx, bottom = cy };
    }

    internal static int bsl(CBCGPDialog* p, tagCREATESTRUCTW* lpCreateStruct)
    {
        return Module1.bsj((CWnd*)p);
    }

    internal static void bsk(CBCGPDialog* p, uint nID, int lParam)
    {
        Module1.bsj((CWnd*)p);
    }

    internal static void boi(CDialog* p)
    {
        // Unlike MFC's OnOK, which ends the dialog only when UpdateData(TRUE) succeeds and catches
        // a failed exchange, this stub lets any exception from DoDataExchange escape and otherwise
        // always ends with 1.
        Module1.Exchange(p, 1);
        EndDialog(*(int*)((byte*)p + 32), 1);
    }

    internal static void bqy(CDialog* p)
    {
        EndDialog(*(int*)((byte*)p + 32), 2);
    }

    internal static int bsj(CWnd* p)
    {
        return Module1.DefDlgProc(W(*(int*)((byte*)p + 32)), curMessage, curWParam, curLParam);
    }

    // CBCGPButton::IsPressed, CDC::FillSolidRect, CBCGPGridCtrl::SetRowHeight.
    internal static int bng(CBCGPButton* p)
    {
        return W(*(int*)((byte*)p + 32)).pressed;
    }

    internal static void bnh(CDC* pDC, tagRECT* lpRect, uint clr)
    {
        // This stub only records the rectangle and colour; the real CDC::FillSolidRect paints the
        // rectangle on the device context.
        pDC->m_rectFilled = *lpRect;
        pDC->m_crFilled = clr;
    }

    // Rows are never lower than the stand-in's font: 16 px text and 2 px of margin.
    internal static void brf(CBCGPGridCtrl* p)
    {
        byte* b = (byte*)p;
        *(int*)(b + 1508) = Math.Max(*(int*)(b + 1508), 18);
        if (*(int*)(b + 2672) != 0)
        {
            *(int*)(b + 2720) = Math.Max(*(int*)(b + 2720), 18);
            *(int*)(b + 2724) = Math.Max(*(int*)(b + 2724), 18);
        }
    }

    // The destructors: each destroys the window its object holds; the grid item's frees its value.
    internal static void bnx(CWnd* p)
    {
        int hWnd = *(int*)((byte*)p + 32);
        // The row stays in the table, so GetDlgItem still finds its handle, unlike MFC, whose CWnd
        // destructor calls DestroyWindow on a window still attached.
        if (hWnd != 0)
        {
            W(hWnd).obj = 0;
            W(hWnd).shown = false;
            Say(W(hWnd), "destroyed");
            *(int*)((byte*)p + 32) = 0;
        }
    }

    internal static void bns(CBCGPButton* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void bpz(CBCGPEdit* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void boo(CBCGPProgressDlg* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void bqb(CBCGPGridCtrl* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void btd(CBCGPReportCtrl* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void bsf(CBCGPListCtrl* p)
    {
        Module1.bnx((CWnd*)p);
    }

    internal static void btc(CBCGPGridItem* p)
    {
        VariantClear(&p->m_varValue);
    }
}
