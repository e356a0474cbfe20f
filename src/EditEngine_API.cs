/*
 * Declares the managed view of a native edit engine that is loaded at run time rather than linked
 * statically. Three kernel32 imports load a library, look up an export by name and release the
 * library. Each delegate type describes one native stdcall function, so a pointer from
 * GetProcAddress can be turned into a callable delegate. Every delegate returns an int status. All
 * but EEx_GetVersion and EEerr_GetEngineErrorMessage take an int mfID as their first argument.
 * Strings cross the boundary as IntPtr, so the caller must allocate and free the unmanaged
 * buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace RUNEDITS_NET
{
    /// <summary>
    /// No explicit values are given, so the members map to 0 through 3 in declaration order.
    /// </summary>
    public enum ErrorType
    {
        EditEngine,
        EditEngineInvalidCodeError,
        ExceptionError,
        FileAccessError
    }

    /// <summary>
    /// LoadLibrary and GetProcAddress return IntPtr.Zero on failure. With the default ANSI
    /// marshaling, names are passed as single-byte strings, which is the only form GetProcAddress
    /// accepts.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        /// <summary>
        /// After the module is freed, no delegate built from its addresses may be called.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);
    }

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEerr_GetEngineErrorMessage( int error_no, IntPtr err_msg, int msg_length, IntPtr func_name, int name_length);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_AllocRecordPtr(int mfID, int size, ref int handle);

    /// <summary>
    /// The edit-set handle is uint here and in EEx_EditOptions, EEx_LoadEditSetPtr and
    /// EEx_RunBatchPtr, but int in the other edit-set delegates, so a handle passed between them
    /// needs a cast.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_CheckEditSetAgainstLayout(int mfID, uint edsethnd, IntPtr EditsOwner, IntPtr EditsFuncPtr);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_EditOptions(int mfID, uint SetHnd, int EditIndex, ref int EditOption);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_Exit(int mfID);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_FieldOptions(int mfID, int handle,  ref int options);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_FreeRecordLayout(int mfID, IntPtr RecordName);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditCounts(int mfID, int edsethnd, int editIndex, ref int fields, ref int errors, ref int warnings, ref int skipped);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditInfo(int mfID, int edsethnd, int editIndex, IntPtr fmt, IntPtr pbuf, int buf_size);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditName(int mfID, int edsethnd, int editIndex, IntPtr name);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditSetCount(int mfID,  ref int count);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditSetHandle(int mfID, int msg_index_no, ref int edsethnd, ref int edit_index);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditSetName(int mfID, int index, IntPtr name);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetEditSetSize(int mfID, int edsethnd, ref int numedits);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetRecordLayoutCount(int mfID, ref int count);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetRecordLayoutField(int mfID, ref int startpos, ref int local_num, IntPtr stdname, IntPtr localname, IntPtr type, IntPtr title, ref int length, ref int handle);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetRecordLayoutInit(int mfID, IntPtr recordname, ref int numflds);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetRecordLayoutName(int mfID, int i, IntPtr name, ref int size);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_GetVersion(IntPtr verBuffer, uint bufferLen);

    /// <summary>
    /// Only this delegate writes mfID through ref; the value it yields is the one the other
    /// delegates take as input.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_InitPtr(ref int mfID, IntPtr metafile, IntPtr ver, IntPtr edits_owner, IntPtr edits_funcptr);

    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_InitRecordLayoutPtr(int mfID, int handle,  IntPtr record_name);

    /// <summary>
    /// The set handle and a status code both come back through ref, separately from the returned
    /// int.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_LoadEditSetPtr(int mfID, ref uint handle, IntPtr name, ref int status, int memflag);

    /// <summary>
    /// The two trailing pointers pass an owner object and a callback function to the engine during
    /// the batch run.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate int EEx_RunBatchPtr(int mfID, uint SetHnd, int option, ref int error_from_edit, IntPtr objptr, IntPtr funcptr);
}
