/*
 * An EditSet pairs a name with a list of Edit objects, and each Edit carries only a name; both
 * start with empty strings and an empty list.
 */
using System.Collections.Generic;

namespace RUNEDITS_NET
{
    public class EditSet
    {
        public string name;
        public List<Edit> edits;

        //constructor
        public EditSet()
        {
            name = "";
            edits = new List<Edit>();
        }
        
        //count how many edits
        public int numEdits() { return edits.Count; }
    }

    public class Edit
    {
        public string name;

        //constructor
        public Edit()
        {
            name = "";
        }
    }
}
