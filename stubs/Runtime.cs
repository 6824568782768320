// Stand-in for the C runtime's operator new and delete, and for the MFC, ATL and OLE helpers that
// src/Module1.cs calls: CString, BSTR and VARIANT, CArchive's buffer, CPlex chains, the AfxThrow functions
// and CBCGPDialog's runtime class.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ATL;

internal unsafe partial class Module1
{
    const uint HeapSize = 64u << 20;
    static byte* heapNext, heapEnd;
    // Live blocks and their sizes; freed blocks wait by size for the next new of that size.
    internal static readonly Dictionary<int, uint> heapBlocks = new Dictionary<int, uint>();
    static readonly Dictionary<uint, Stack<int>> heapFree = new Dictionary<uint, Stack<int>>();

    [DllImport("libc")]
    static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    // The code keeps addresses in 4-byte fields, so every block comes zero-filled from one region mapped below
    // 2 GB (PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, asked for at 256 MB).
    internal static void* @new(uint size)
    {
        if (heapNext == null)
        {
            heapNext = (byte*)mmap((IntPtr)0x10000000, (UIntPtr)HeapSize, 3, 0x22, -1, IntPtr.Zero);
            if ((long)heapNext <= 0 || (long)heapNext + HeapSize > int.MaxValue)
            {
                throw new OutOfMemoryException("no memory below 2 GB for the 32-bit code: mmap gave " + ((long)heapNext).ToString("x"));
            }
            heapEnd = heapNext + HeapSize;
        }
        size = (size + 7) & ~7u;
        int p;
        if (heapFree.TryGetValue(size, out Stack<int> free) && free.Count > 0)
        {
            p = free.Pop();
            for (uint i = 0; i < size; i++)
            {
                ((byte*)p)[i] = 0;
            }
        }
        else if (heapEnd - heapNext < size)
        {
            throw new OutOfMemoryException("the region below 2 GB is used up");
        }
        else
        {
            p = (int)heapNext;
            heapNext += size;
        }
        heapBlocks[p] = size;
        return (void*)p;
    }

    // A pointer that new did not give, or gave and took back, throws here as the real heap would fail.
    internal static void delete(void* p)
    {
        if (p == null)
        {
            return;
        }
        uint size = heapBlocks[(int)p];
        heapBlocks.Remove((int)p);
        if (!heapFree.ContainsKey(size))
        {
            heapFree[size] = new Stack<int>();
        }
        heapFree[size].Push((int)p);
    }

    // CStringT: the destructor, Compare (ordinal, 0 when equal) and GetString.
    internal static void Destructor(CStringT* p)
    {
        Module1.delete((void*)*(int*)p);
        *(int*)p = 0;
    }

    internal static int Compare(CStringT* p, char* psz)
    {
        return string.CompareOrdinal(new string(Module1.GetString((CSimpleStringT*)p)), new string(psz));
    }

    internal static char* GetString(CSimpleStringT* p)
    {
        return (char*)*(int*)p;
    }

    internal static int SysAllocString(char* psz)
    {
        int length = new string(psz).Length * 2;
        byte* block = (byte*)Module1.@new((uint)length + 6);
        *(int*)block = length;
        Buffer.MemoryCopy(psz, block + 4, length, length);
        return (int)(block + 4);
    }

    internal static void SysFreeString(int bstr)
    {
        if (bstr != 0)
        {
            Module1.delete((void*)(bstr - 4));
        }
    }

    internal static int VariantClear(tagVARIANT* pvarg)
    {
        if (pvarg->vt == 8)
        {
            SysFreeString(pvarg->bstrVal);
        }
        pvarg->vt = 0;
        return 0;
    }

    // COleVariant::operator=(LPCTSTR): a VT_BSTR holding a new copy of the text.
    internal static COleVariant* OperatorAssign(COleVariant* p, char* lpszSrc)
    {
        VariantClear((tagVARIANT*)p);
        ((tagVARIANT*)p)->vt = 8;
        ((tagVARIANT*)p)->bstrVal = SysAllocString(lpszSrc);
        return p;
    }

    // CArchive::Write and Read on the archive's buffer; Read gives fewer bytes where the buffer ends.
    internal static void Write(CArchive* ar, void* lpBuf, uint nMax)
    {
        Buffer.MemoryCopy(lpBuf, (void*)ar->m_lpBufCur, nMax, nMax);
        ar->m_lpBufCur += (int)nMax;
    }

    internal static uint Read(CArchive* ar, void* lpBuf, uint nMax)
    {
        uint count = Math.Min(nMax, (uint)(ar->m_lpBufMax - ar->m_lpBufCur));
        Buffer.MemoryCopy((void*)ar->m_lpBufCur, lpBuf, count, count);
        ar->m_lpBufCur += (int)count;
        return count;
    }

    // CPlex::FreeDataChain: each block starts with the address of the next.
    internal static void FreeDataChain(int pBlocks)
    {
        while (pBlocks != 0)
        {
            int next = *(int*)pBlocks;
            Module1.delete((void*)pBlocks);
            pBlocks = next;
        }
    }

    internal static void AfxThrowArchiveException(int cause, int lpszArchiveName)
    {
        throw new CArchiveException { m_cause = cause };
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COleException { m_sc = sc };
    }

    internal static void AfxThrowMemoryException()
    {
        throw new CMemoryException();
    }

    internal static void AfxThrowInvalidArgException()
    {
        throw new CInvalidArgException();
    }

    static CRuntimeClass* dialogRuntimeClass;

    internal static CRuntimeClass* boe()
    {
        if (dialogRuntimeClass == null)
        {
            dialogRuntimeClass = (CRuntimeClass*)Module1.@new((uint)sizeof(CRuntimeClass));
            dialogRuntimeClass->m_nObjectSize = sizeof(CBCGPDialog);
        }
        return dialogRuntimeClass;
    }
}
