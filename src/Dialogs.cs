/*
 * Sets up the console host's dialog classes: each accessor builds its dialog's message map on the
 * first call and then returns the cached pointer, and `dialogs` pairs every class with its vtable
 * slots and template control ids. Main opens one class by name through Open, then passes each line
 * of standard input to Act against the dialog shown last. Act turns words such as check, click,
 * size, key, wait and close into window messages until that dialog ends or input runs out.
 */
using System;

internal unsafe partial class Module1
{
    static AFX_MSGMAP* avfMap, axvMap, azdMap, bacMap, bapMap, bbhMap, bdiMap, becMap, bewMap;

    internal static AFX_MSGMAP* avf()
    {
        // Id 1 is IDOK: when this map is searched, avr takes the OK click ahead of the default
        // processing, which would otherwise exchange data and end the dialog with 1.
        return avfMap != null ? avfMap : avfMap = Module1.MessageMap(
            Module1.ON_BN_CLICKED<CDlg365Filters>(1012u, &Module1.avo),
            Module1.ON_BN_CLICKED<CDlg365Filters>(1015u, &Module1.avp),
            Module1.ON_BN_CLICKED<CDlg365Filters>(1033u, &Module1.avq),
            Module1.ON_BN_CLICKED<CDlg365Filters>(1060u, &Module1.avv),
            Module1.ON_BN_CLICKED<CDlg365Filters>(1u, &Module1.avr));
    }

    internal static AFX_MSGMAP* axv()
    {
        // Id 2 is IDCANCEL: when this map is searched, axx takes Cancel, Esc and a WM_CLOSE turned
        // into IDCANCEL, instead of the default end with code 2.
        return axvMap != null ? axvMap : axvMap = Module1.MessageMap(
            Module1.ON_BN_CLICKED<CDlgAbout365>(2u, &Module1.axx));
    }

    /// <summary>
    /// Message 16 is WM_CLOSE, entered as a generic ON_MESSAGE (nSig 1), so azf gets wParam and
    /// lParam and its int return is what SendMessageW gives back.
    /// </summary>
    internal static AFX_MSGMAP* azd()
    {
        // 1045 and 1049 are labels: a click on one sets 1012's check.
        return azdMap != null ? azdMap : azdMap = Module1.MessageMap(
            Module1.ON_BN_CLICKED<CDlgMailBoxSelection>(1012u, &Module1.azi),
            Module1.ON_BN_CLICKED<CDlgMailBoxSelection>(1015u, &Module1.azs),
            Module1.ON_BN_CLICKED<CDlgMailBoxSelection>(1045u, &Module1.azp),
            Module1.ON_BN_CLICKED<CDlgMailBoxSelection>(1049u, &Module1.azo),
            Module1.ON_MESSAGE<CDlgMailBoxSelection>(16u, &Module1.azf));
    }

    internal static AFX_MSGMAP* bac()
    {
        // With no entries the map is only a terminator, zero because @new zero-fills, so every
        // message goes to the default processing.
        return bacMap != null ? bacMap : bacMap = Module1.MessageMap();
    }

    internal static AFX_MSGMAP* bap()
    {
        return bapMap != null ? bapMap : bapMap = Module1.MessageMap(
            Module1.ON_WM_TIMER<CDlgPleaseWaitDlg>(&Module1.bas));
    }

    internal static AFX_MSGMAP* bbh()
    {
        // When this map is searched, a -1 from bcg makes Create destroy the dialog and give 0, and
        // bch and bci take SC_CLOSE and WM_CLOSE before they can become IDCANCEL.
        return bbhMap != null ? bbhMap : bbhMap = Module1.MessageMap(
            Module1.ON_WM_CREATE<CDlgPstTo365Migration>(&Module1.bcg),
            Module1.ON_WM_SYSCOMMAND<CDlgPstTo365Migration>(&Module1.bch),
            Module1.ON_WM_CLOSE<CDlgPstTo365Migration>(&Module1.bci),
            Module1.ON_BN_CLICKED<CDlgPstTo365Migration>(1001u, &Module1.bce));
    }

    internal static AFX_MSGMAP* bdi()
    {
        return bdiMap != null ? bdiMap : bdiMap = Module1.MessageMap(
            Module1.ON_WM_SIZE<CDlgPstTo365WelcomeScreen>(&Module1.bdm),
            Module1.ON_BN_CLICKED<CDlgPstTo365WelcomeScreen>(1001u, &Module1.bdn));
    }

    internal static AFX_MSGMAP* bec()
    {
        return becMap != null ? becMap : becMap = Module1.MessageMap();
    }

    internal static AFX_MSGMAP* bew()
    {
        return bewMap != null ? bewMap : bewMap = Module1.MessageMap();
    }

    internal static void bcc(CDlgPstTo365Migration* p)
    {
        // 5 is SW_SHOW: the migration dialog, created hidden, comes up.
        ShowWindow(*(int*)((byte*)p + 32), 5);
    }

    internal static void bbs(CDlgPstTo365Migration* p)
    {
        Module1.bqy((CDialog*)p);
    }

    internal static void bem(CDlgRecoveryProgress* p, CListCtrl* pList, int cx, int cy)
    {
        // 4099 is LVM_SETIMAGELIST with 1, LVSIL_SMALL: the rows take the image list's height cy. 1 is ILC_MASK.
        SendMessageW(*(int*)((byte*)pList + 32), 4099u, 1u, ImageList_Create(cx, cy, 1u, 1, 1));
    }

    internal static int OnInitDialog(CDlgRecoveryProgress* p)
    {
        // The base exchange runs first, so ben finds the controls already bound to their windows.
        Module1.OnInitDialog((CBCGPDialog*)p);
        Module1.ben(p);
        return 1;
    }

    // The nine dialog classes: virtual slots (null is the base's) and template control ids.
    internal static readonly DialogClass[] dialogs =
    {
        Module1.Dialog<CDlg365Filters>(&Module1.avd, &Module1.ave, null, null,
            1, 2, 1001, 1002, 1003, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1033, 1034, 1044, 1045, 1055, 1060),
        Module1.Dialog<CDlgAbout365>(&Module1.axt, &Module1.axu, null, null, 1001, 1002, 1003),
        Module1.Dialog<CDlgMailBoxSelection>(&Module1.azb, &Module1.azc, null, &Module1.azg,
            1001, 1004, 1005, 1006, 1008, 1009, 1010, 1012, 1015, 1030, 1032, 1045, 1049, 1052),
        Module1.Dialog<CDlgNewRegistrationURL>(&Module1.baa, &Module1.bab, null, &Module1.bae, 1, 1001, 1002),
        Module1.Dialog<CDlgPleaseWaitDlg>(&Module1.ban, &Module1.bao, &Module1.baq, &Module1.bar, 1035),
        Module1.Dialog<CDlgPstTo365Migration>(&Module1.bbf, &Module1.bbg, null, &Module1.bcf,
            1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1011, 1012, 1013,
            1024, 1025, 1026, 1027, 1028, 1029, 1032, 1036, 1040, 1041, 1042, 1043),
        Module1.Dialog<CDlgPstTo365WelcomeScreen>(&Module1.bdg, &Module1.bdh, null, &Module1.bdj, 1001, 1002, 1038),
        Module1.Dialog<CDlgRecoveryProgress>(&Module1.bea, &Module1.beb, &Module1.OnInitDialog, &Module1.bei, 1, 1001, 1002, 1003, 1023),
        Module1.Dialog<CDlgSaveAs>(&Module1.beu, &Module1.bev, &Module1.bex, null, 1041),
    };

    // The start: the dialog CLASS names, by default the welcome screen. The dialog shown last takes the actions
    // read from standard input until it ends.
    internal static int Main(string[] args)
    {
        // Open gives null only for a class name not in dialogs; the usage line lists every name.
        if (Module1.Open(args.Length > 0 ? args[0] : "CDlgPstTo365WelcomeScreen") == null)
        {
            Console.Error.WriteLine("usage: Program.exe [" + string.Join("|", Array.ConvertAll(Module1.dialogs, d => d.name)) + "]");
            return 1;
        }
        // active is read again on every pass, so a dialog shown during an action takes the next
        // line.
        for (string line; !W(active).ended && (line = Console.ReadLine()) != null;)
        {
            Module1.Act(active, line.Split(' '));
        }
        // Nothing is printed when input runs out first; a default OK ends with 1 and Cancel with
        // 2.
        if (W(active).ended)
        {
            Console.WriteLine("end code " + W(active).endCode);
        }
        return 0;
    }

    // Creates and shows the dialog of that class; the welcome screen with the migration dialog created hidden
    // behind it, its address at 4536.
    internal static byte* Open(string name)
    {
        DialogClass cls = Array.Find(Module1.dialogs, d => d.name == name);
        if (cls == null)
        {
            return null;
        }
        // The object comes zero-filled, which DDX_Control needs: it attaches a control member only
        // while that member's handle at 32 is still 0.
        byte* p = (byte*)Module1.@new(cls.size);
        // Positions 6 and 5 are the welcome screen and the migration dialog, so the array's order
        // must stay; the welcome screen is shown last and becomes active.
        if (cls == Module1.dialogs[6])
        {
            void* migration = Module1.@new(Module1.dialogs[5].size);
            Module1.Create(migration, Module1.dialogs[5], false);
            *(int*)(p + 4536) = (int)migration;
        }
        Module1.Create(p, cls, true);
        return p;
    }

    internal static void Act(int hDlg, string[] action)
    {
        // The second word is the control id, key code or time; a missing one is 0 and a non-number
        // throws.
        int id = action.Length > 1 ? int.Parse(action[1]) : 0;
        switch (action[0])
        {
            case "check":
                // check 1012 1 sends BM_SETCHECK 1 to control 1012, then falls into click so the
                // dialog also gets the click.
                SendMessageW(GetDlgItem(hDlg, id), 241u, uint.Parse(action[2]), 0);
                goto case "click";
            case "click":
                // WM_COMMAND with BN_CLICKED (0) in the high word.
                SendMessageW(hDlg, 273u, (uint)id, GetDlgItem(hDlg, id));
                break;
            case "size":
                // size 800 600 sends lParam 800 | 600 << 16: cx in the low word, cy in the high
                // word, with wParam 0.
                SendMessageW(hDlg, 5u, 0u, id | int.Parse(action[2]) << 16);
                break;
            case "key":
                // WM_KEYDOWN; a key the dialog does not take acts as IDOK (Enter) or IDCANCEL (Esc).
                tagMSG msg = new tagMSG { hwnd = hDlg, message = 256u, wParam = (uint)id };
                if (W(hDlg).cls.PreTranslateMessage((void*)W(hDlg).obj, &msg) == 0 && (id == 13 || id == 27))
                {
                    SendMessageW(hDlg, 273u, id == 13 ? 1u : 2u, 0);
                }
                break;
            case "wait":
                Module1.Wait(id);
                break;
            case "close":
                // WM_SYSCOMMAND with SC_CLOSE.
                SendMessageW(hDlg, 274u, 0xF060u, 0);
                break;
        }
    }
}
