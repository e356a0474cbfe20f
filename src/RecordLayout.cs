using System.Collections.Generic;

namespace RUNEDITS_NET
{
    public class RecordLayout
    {
        public string name;
        public int length;
        public Dictionary<string, RecordLayoutField> fields;

        //constructor
        public RecordLayout()
        {
            name = "";
            length = 0;
            fields = new Dictionary<string, RecordLayoutField>();
        }
        
        //count how many fields 
        public int numFields() { return fields.Count; }
    }

    /// <summary>
    /// One field position in a fixed-width layout.
    /// </summary>
    public class RecordLayoutField
    {
        public string fieldName;
        /// <summary>
        /// Example: a field that starts at the record's first character has column number 1.
        /// </summary>
        public int columnNumber;                                                                                    //the field's start column in the record, counted from 1
        /// <summary>
        /// Example: the third field named the same way has item number 2.
        /// </summary>
        public int itemNumber;                                                                                      //how many previous occurrences of this field name
        public int width;

        public RecordLayoutField()
        {
            fieldName = "";
            columnNumber = itemNumber = width = 0;
        }
    }
}
