/*
 * Reads a text file of fixed-length records by record number. Open measures the first line in
 * bytes, line ends included, and uses that as the record length for the whole file, works out a
 * record count from the file size, and loads record 0 into recordBuffer. MoveToRecord then seeks
 * to any record and replaces recordBuffer, and Close releases the stream and resets the counters.
 * isOpen stops a second Open, and MoveToRecord fails until Open has succeeded.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    public class Datafile
    {
        public string filePath;
        public DateTime fileDate;
        public long size;
        public int recordLength;
        public long recordCount;
        public bool isOpen;
        /// <summary>
        /// Zero-based index of the record now held in recordBuffer.
        /// </summary>
        public long currentPosition;
        /// <summary>
        /// Holds the whole record as decoded text, including its trailing CR/LF characters.
        /// </summary>
        public string recordBuffer;

        private FileStream fs;

        public Datafile(string path)
        {
            this.isOpen = false;
            this.filePath = path;
            this.recordBuffer = "";
            this.recordCount = this.recordLength = 0;
            this.currentPosition = this.size = 0;
        }

        public bool Open()
        {
            // A second Open returns false and leaves the current stream and buffer as they are.
            if (isOpen)
            {
                return false;
            }

            if (String.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            this.fileDate = File.GetLastWriteTime(this.filePath);

            this.recordCount = 0;
            this.recordLength = 0;
            // The stream stays open until Close. FileShare.Read lets other readers open the file
            // but not writers.
            fs = new FileStream(this.filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            size = fs.Length;
            bool foundReturn = false;
            char b;
            // This counts bytes up to and including the end of the first line. An LF byte, or two
            // consecutive CR bytes, ends the scan, so for CRLF lines of 80 characters recordLength
            // is 82, and for LF lines it is 81.
            while (recordLength < size)
            {
                b = (char) fs.ReadByte();
                recordLength++;
                if (b == '\r' || b == '\n')
                {
                    if (foundReturn || b == '\n')
                    {
                        break;
                    }
                    foundReturn = true;
                }
                else
                {
                    if (foundReturn)
                    {
                        foundReturn = false;
                    }
                }
            }

            this.isOpen = true;
            // A partial last record still counts: 820 bytes with recordLength 82 gives 10 records,
            // and 830 bytes gives Ceiling(10.12) = 11.
            Double calculationValue = ((Double) size / (Double)recordLength);
            this.recordCount = (int) Math.Ceiling(calculationValue);

            //Go ahead and read the first record into buffer
            this.currentPosition = 0;
            fs.Seek(0, System.IO.SeekOrigin.Begin);
            byte[] buffer = new byte[recordLength];
            fs.Read(buffer, 0, recordLength);

            // Bytes are decoded with the system default code page, not a fixed encoding.
            this.recordBuffer = System.Text.Encoding.Default.GetString(buffer);

            return true;
        }

        /// <summary>
        /// Also works when Open never ran or failed, because fs is checked for null.
        /// currentPosition and fileDate are left unchanged.
        /// </summary>
        public void Close()
        {
            if (fs != null)
            {
                fs.Close();
            }

            fs = null;
            this.isOpen = false;
            this.recordBuffer = "";
            this.recordCount = 0;
            this.recordLength = 0;
            this.size = 0;
        }

        public bool MoveToRecord(long position)
        {
            if (!this.isOpen || size == 0 || recordLength == 0)
            {
                return false;
            }

            // Valid positions run from 0 to recordCount - 1.
            if (position < 0 || position > (recordCount - 1))
            {
                return false;
            }
            try
            {
                this.currentPosition = position;
                // The byte offset is position times recordLength, so record 3 with 82-byte records
                // starts at byte 246.
                fs.Seek(position * recordLength, System.IO.SeekOrigin.Begin);
                byte[] buffer = new byte[recordLength];
                fs.Read(buffer, 0, recordLength);

                this.recordBuffer = System.Text.Encoding.Default.GetString(buffer);

            }
            catch (Exception e)
            {
                MessageBox.Show(String.Format("Failed to move to record {0}"
                                        , position + Environment.NewLine + "Exception: " + e.Message));
                return false;
            }

            return true;
        }
    }
}
