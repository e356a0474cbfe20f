/*
 * Binds the exported functions of the native EDITS40.dll as static P/Invoke methods, each
 * returning an int status code. Most take an mfID that EEx_InitPtr writes through its ref
 * parameter, and that value links later calls to the same metafile. Every string or buffer
 * argument is an IntPtr, so the caller must place text in unmanaged memory, pass the pointer, read
 * any output back, and free it. Every ref int or ref uint parameter is passed as a pointer that
 * the native side can write.
 */
using System;
using System.Runtime.InteropServices;

namespace RUNEDITS_NET
{
    public class EDITSInterop
    {
        /// <summary>
        /// Methods ending in Ptr are renamed through EntryPoint and call the native export that has
        /// no suffix, here EEx_Init.
        /// </summary>
        [DllImport("EDITS40.dll", EntryPoint = "EEx_Init")]
        public static extern int EEx_InitPtr(ref int mfID, IntPtr metafile, IntPtr ver, IntPtr edits_owner, IntPtr edits_funcptr);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_Exit(int mfID);

        [DllImport("EDITS40.dll", EntryPoint = "EEx_AllocRecord")]
        public static extern int EEx_AllocRecordPtr(int mfID, int size, ref int handle);

        [DllImport("EDITS40.dll", EntryPoint = "EEx_InitRecordLayout")]
        public static extern int EEx_InitRecordLayoutPtr(int mfID, int handle, IntPtr record_name);

        /// <summary>
        /// The edit set handle comes back as uint, and EEx_RunBatchPtr and EEx_EditOptions take it
        /// as uint. EEx_GetEditSetSize and EEx_GetEditInfo declare it as int, so callers must
        /// convert between them.
        /// </summary>
        [DllImport("EDITS40.dll", EntryPoint = "EEx_LoadEditSet")]
        public static extern int EEx_LoadEditSetPtr(int mfID, ref uint handle, IntPtr name, ref int status, int memflag);

        [DllImport("EDITS40.dll", EntryPoint = "EEx_UpdateRecord")]
        public static extern int EEx_UpdateRecordPtr(int mfID, int handle, IntPtr recordData);

        [DllImport("EDITS40.dll", EntryPoint = "EEx_RunBatch")]
        public static extern int EEx_RunBatchPtr(int mfID, uint SetHnd, int option, ref int error_from_edit, IntPtr objptr, IntPtr funcptr);

        [DllImport("EDITS40.dll", EntryPoint = "EEx_GetMessageCount")]
        public static extern int EEx_GetMessageCountPtr(int mfID, ref int count);

        /// <summary>
        /// buf_size passes the capacity of the unmanaged buffer at pbuf to the native side.
        /// </summary>
        [DllImport("EDITS40.dll", EntryPoint = "EEx_GetMessageText")]
        public static extern int EEx_GetMessageTextPtr(int mfID, IntPtr msgtype, int msg_index_no, IntPtr pbuf, int buf_size);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetRecordLayoutCount(int mfID, ref int count);

        /// <summary>
        /// size is passed by reference, so the native side can both read it and write it back.
        /// </summary>
        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetRecordLayoutName(int mfID, int i, IntPtr name, ref int size);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetRecordLayoutInit(int mfID, IntPtr recordname, ref int numflds);

        /// <summary>
        /// Every ref int field here is an output slot. The IntPtr arguments must point to buffers
        /// the caller has allocated.
        /// </summary>
        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetRecordLayoutField(int mfID, ref int startpos, ref int local_num, IntPtr stdname, IntPtr localname, IntPtr type, IntPtr title, ref int length, ref int handle);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_FreeRecordLayout(int mfID, IntPtr RecordName);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditSetCount(int mfID, ref int count);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditSetName(int mfID, int index, IntPtr name);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditSetSize(int mfID, int edsethnd, ref int numedits);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditInfo(int mfID, int edsethnd, int editIndex, IntPtr fmt, IntPtr pbuf, int buf_size);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditCounts(int mfID, int edsethnd, int editIndex, ref int fields, ref int errors, ref int warnings, ref int skipped);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditName(int mfID, int edsethnd, int editIndex, IntPtr name);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetEditSetHandle(int mfID, int msg_index_no, ref int edsethnd, ref int edit_index);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_EditOptions(int mfID, uint SetHnd, int EditIndex, ref int EditOption);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_CheckEditSetAgainstLayout(int mfID, uint edsethnd, IntPtr EditsOwner, IntPtr EditsFuncPtr);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_FieldOptions(int mfID, int handle, ref int options);

        [DllImport("EDITS40.dll")]
        public static extern int EEx_GetVersion(IntPtr verBuffer, uint bufferLen);

        /// <summary>
        /// Takes a status number returned by the other functions and fills two caller-supplied
        /// buffers, whose lengths are passed alongside them.
        /// </summary>
        [DllImport("EDITS40.dll")]
        public static extern int EEerr_GetEngineErrorMessage(int error_no, IntPtr err_msg, int msg_length, IntPtr func_name, int name_length);
    }
}
